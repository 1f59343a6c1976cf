/*
 * Serializable description of a weapon, held by PlayerInfo.CurrentWeapon: name, bullet capacity,
 * health damage and speed, all plain properties with no checks or derived values.
 */
namespace Server.GameObjects
{
    using global::Server.DataStructure;
    using System.Runtime.Serialization;

    [DataContract]
    public class Weapon : GameObjectBase
    {

        [DataMember]
        public string Name
        {
            get;
            set;
        }
        
        [DataMember]
        public int BulletsCapacity
        {
            get;
            set;
        }

        [DataMember]
        public int HealthDamage
        {
            get;
            set;
        }

        [DataMember]
        public int Speed
        {
            get;
            set;
        }

       
        
    }
}
