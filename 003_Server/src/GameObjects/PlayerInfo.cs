/*
 * Serializable view of a player for CommunicationInfo: name, whole-number health level and weapon,
 * on top of a movable object's id and positions.
 */
namespace Server.GameObjects
{
     
    using System.Runtime.Serialization;

    [DataContract]
    public class PlayerInfo : MovableObject 
    {
        [DataMember]
        public string Name
        {
            get;
            set;
        }

        [DataMember]
        public int HealthLevel
        {
            get;
            set;
        }
       

        [DataMember]
        public Weapon CurrentWeapon
        {
            get;
            set;
        }


    }
}
