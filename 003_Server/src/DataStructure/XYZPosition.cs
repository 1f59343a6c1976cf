/*
 * Serializable holder of three float coordinates that converts to and from the XNA Vector3 and can
 * map itself into device coordinates through the Kinect orientation rotation.
 */
namespace Server.DataStructure
{
    using System.Runtime.Serialization;
    using Microsoft.Xna.Framework;
    using global::Server.Game;

    [DataContract]
    public class XYZPosition
    {
        public XYZPosition()
        {
            X = 0;
            Y = 0;
            Z = 0;
        }

        public XYZPosition(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public XYZPosition(Vector3 v3xyz)
        {
            X = v3xyz.X;
            Y = v3xyz.Y;
            Z = v3xyz.Z;
        }

        [DataMember]
        public float X
        {
            get;
            set;
        }

        [DataMember]
        public float Y
        {
            get;
            set;
        }

        [DataMember]
        public float Z
        {
            get;
            set;
        }

        public Vector3 ConvertVector3()
        {
            return (new Vector3(X, Y, Z));
        }

       

        /// <summary>
        /// RotateWithKinect rotates by the sensor's current X, Y and Z orientation angles, scales
        /// the result and swaps Y and Z, so the returned Y is the rotated Z.
        /// </summary>
        public Vector3 v3DeviceCoordinate()
        {
            return GeometryHandlers.RotateWithKinect(this.ConvertVector3());
        }

        /// <summary>
        /// Same mapping as v3DeviceCoordinate, but returned as a new XYZPosition; this instance is
        /// not changed.
        /// </summary>
        public XYZPosition xyzDeviceCoordinate()
        {
            return new XYZPosition(GeometryHandlers.RotateWithKinect(this.ConvertVector3()));
        }

    }
}
