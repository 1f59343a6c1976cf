/*
 * Base type that gives every game object a serialized integer Id.
 */
namespace Server.GameObjects
{
     
    using System.Runtime.Serialization;

    [DataContract]
    public class GameObjectBase
    {
         [DataMember]
         public int Id
        {
            get;
            set;
        }
    }
}
