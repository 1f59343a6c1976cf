using System;
using System.Globalization;
using Microsoft.Kinect;
using Microsoft.Xna.Framework;

namespace ShooterKinect
{
    /// <summary>
    /// Conversions between degree text and radians, and the transforms from a sensor's frame into
    /// the room's.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Two skeletons whose positions lie closer than this, in meters, are the same body.
        /// </summary>
        public const float EqualProxDistance = 0.4f;

        /// <summary>
        /// Radians as degree text, for example 0.5236 gives "30"; it reads the same under any
        /// culture.
        /// </summary>
        public static string ToDegreeString(this float radians)
        {
            return Math.Round(radians * 180.0 / Math.PI, 2).ToString("0.##", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Degree text as radians; text that does not parse gives 0.
        /// </summary>
        public static float ToRadianFromDegreeString(this string degrees)
        {
            float result;
            if (float.TryParse(degrees, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
            {
                return (float)(result * Math.PI / 180.0);
            }
            return 0;
        }

        /// <summary>
        /// Takes a point from the sensor's frame into the room's: turned by the orientation (about
        /// X, then Y, then Z, in radians), then moved by the sensor's position.
        /// </summary>
        public static Matrix CreateCoordinatesystemTransformMatrix(Vector3 orientation, Vector3 position)
        {
            return Matrix.CreateRotationX(orientation.X) * Matrix.CreateRotationY(orientation.Y) * Matrix.CreateRotationZ(orientation.Z)
                * Matrix.CreateTranslation(position);
        }

        /// <summary>
        /// A new skeleton whose position and joints went through the matrix; the tracking id and
        /// the tracking states are kept.
        /// </summary>
        public static Skeleton NewCoordinateSystem(this Skeleton skeleton, Matrix transform)
        {
            Skeleton result = new Skeleton()
            {
                TrackingId = skeleton.TrackingId,
                TrackingState = skeleton.TrackingState,
                Position = Transform(skeleton.Position, transform)
            };
            foreach (Joint joint in skeleton.Joints)
            {
                result.Joints[joint.JointType] = new Joint()
                {
                    JointType = joint.JointType,
                    TrackingState = joint.TrackingState,
                    Position = Transform(joint.Position, transform)
                };
            }
            return result;
        }

        /// <summary>
        /// True when both skeletons are the same body: their positions lie closer than
        /// EqualProxDistance.
        /// </summary>
        public static bool EqualProx(this Skeleton skeleton, Skeleton other)
        {
            Vector3 a = new Vector3(skeleton.Position.X, skeleton.Position.Y, skeleton.Position.Z);
            Vector3 b = new Vector3(other.Position.X, other.Position.Y, other.Position.Z);
            return (a - b).Length() < EqualProxDistance;
        }

        private static SkeletonPoint Transform(SkeletonPoint point, Matrix transform)
        {
            Vector3 v = Vector3.Transform(new Vector3(point.X, point.Y, point.Z), transform);
            return new SkeletonPoint() { X = v.X, Y = v.Y, Z = v.Z };
        }
    }
}
