/*
 * Payload for one player: the current player's info and a list of movable objects, which Json
 * turns into a UTF-8 JSON string through DataContractJsonSerializer.
 */
namespace Server.GameObjects
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Json; 
    using System.Text;
    using global::Server.Game;

    [DataContract]
    public class CommunicationInfo
    {
        public CommunicationInfo()
        {  
            // The list starts empty rather than null, so Json writes [] when no object has been
            // added.
            MovableObjectsList = new List<MovableObject>();  
        }
        [DataMember]
        public PlayerInfo CurrentPlayer
        {
            get;
            set;
        }
       
        [DataMember]
        public List<MovableObject> MovableObjectsList   
        {  
            get;  
            set;  
        }  

        public string  Json()  
        {  
              
                MemoryStream ms = null;  
                try  
                {  

                    // HealthPackage and PlayerInfo are given as known types so that the list,
                    // declared with the abstract MovableObject, can be serialized holding those
                    // subclasses.
                    var s = new DataContractJsonSerializer(this.GetType(),
                            new System.Type[]
                            {
                                typeof(HealthPackage),
                                typeof(PlayerInfo)
                            }); 
                    ms = new MemoryStream();  
                    // Seriallizes the object into memory  
                    s.WriteObject(ms, this);   
                    //Creates a string of the object  
                    return Encoding.UTF8.GetString(ms.ToArray());
                      
                }  
                finally  
                {  
                    // The stream is closed in finally, so it is released even when serialization
                    // throws. On success the string has already been built from ToArray.
                    if (ms != null) ms.Close();  
                }  
            
        }  

        private static string UTF8ByteArrayToString(byte[] characters)
        {

            UTF8Encoding encoding = new UTF8Encoding();

            string constructedString = encoding.GetString(characters);

            return (constructedString);

        }     

       
    }
}
