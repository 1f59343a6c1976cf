/*
 * A serializable game object that carries a non-negative health bonus and a position, and each
 * constructor sets both.
 */
using System.Runtime.Serialization;
using Server.DataStructure;

namespace Server.GameObjects
{
    [DataContract]
    public class HealthPackage:MovableObject
    {
        private int _ExtraHealth;

        public HealthPackage()
        {
            ExtraHealth = 0;
            Position = new XYZPosition();
        }
        public HealthPackage(int extraHealth, XYZPosition position)
        {
            ExtraHealth = extraHealth;
            Position = position;
        }
        /// <summary>
        /// Reads position[0] to position[2], so an array with fewer than three elements throws
        /// IndexOutOfRangeException.
        /// </summary>
        public HealthPackage(int extraHealth, float[] position)
        {
            ExtraHealth = extraHealth;
            Position = new XYZPosition(position[0], position[1], position[2]);
        }
        public HealthPackage(int extraHealth, float x, float y, float z)
        {
            ExtraHealth = extraHealth;
            Position = new XYZPosition(x, y, z);
        }
        [DataMember]
        public int ExtraHealth
        {
            get { return _ExtraHealth; }
            // Zero and negative values both store 0: -5 stores 0, while 15 stores 15.
            set { _ExtraHealth = (value > 0) ? value : 0; }
        }

    }
}
