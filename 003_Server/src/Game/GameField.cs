/*
 * Holds the health packages on the game field and gives each added package a sequential id from a
 * counter that Reset sets back to 0.
 */
using System.Collections.Generic;
using Server.GameObjects;
using Microsoft.Xna.Framework;
using Microsoft.Kinect;
using ShooterKinect;
using Server.DataStructure;

namespace Server.Game
{
    public class GameField
    {
        private int _Id;
        private List<HealthPackage> _HealthPackagesList;

        public GameField() { 
            HealthPackagesList = new List<HealthPackage>();
            _Id = 0;
            Reset();
        }
        /// <summary>
        /// Removes all the Game field elements and re initializes them to 
        /// their starting values
        /// </summary>
        public void Reset()
        {
            _Id = 0;
            HealthPackagesList = new List<HealthPackage>();
        }
        public List<HealthPackage> HealthPackagesList
        {
            get { return _HealthPackagesList; }
            set{
                    _HealthPackagesList=value;
               }
        }
        /// <summary>
        /// Marks the package Added so the next pass of Server's position loop sends it to every
        /// player, then stamps it with the current counter; after a Reset the ids run 0, 1, 2 and
        /// so on.
        /// </summary>
        public void AddHealthPackage(HealthPackage healthPckg)
        {
            healthPckg.LatestAction = MovableObjectAction.Added;
            healthPckg.Id = _Id;
            HealthPackagesList.Add(healthPckg);
            _Id++;
        }
        /// <summary>
        /// Both overloads build the package from a three-value position and then pass it to the
        /// package overload.
        /// </summary>
        public void AddHealthPackage(int extraHealth, float[] xyzPosition)
        {
            AddHealthPackage(new HealthPackage(extraHealth, xyzPosition));
        }
        public void AddHealthPackage(int extraHealth, float x, float y, float z)
        {
            AddHealthPackage(new HealthPackage(extraHealth, new float[] { x, y, z }));
        }

    }
}
