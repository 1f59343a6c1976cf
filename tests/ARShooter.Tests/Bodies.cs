using Microsoft.Kinect;

namespace ARShooter.Tests
{
    /// <summary>
    /// Skeletons as a sensor would report them.
    /// </summary>
    internal static class Bodies
    {
        /// <summary>
        /// A body standing at (x, 0, z); its left arm runs from the shoulder along +z when
        /// armDirection is 1, along -z when it is -1.
        /// </summary>
        public static Skeleton Make(int trackingId, float x, float z, float armDirection)
        {
            var skeleton = new Skeleton { TrackingId = trackingId, TrackingState = SkeletonTrackingState.Tracked, Position = Point(x, 0, z) };
            Set(skeleton, JointType.Head, Point(x, 0.7f, z));
            Set(skeleton, JointType.HandRight, Point(x + 0.3f, 0f, z));
            Set(skeleton, JointType.ShoulderLeft, Point(x + 0.1f, 0.4f, z));
            Set(skeleton, JointType.ElbowLeft, Point(x + 0.1f, 0.4f, z + 0.2f * armDirection));
            Set(skeleton, JointType.WristLeft, Point(x + 0.1f, 0.4f, z + 0.4f * armDirection));
            return skeleton;
        }

        public static SkeletonPoint Point(float x, float y, float z)
        {
            return new SkeletonPoint { X = x, Y = y, Z = z };
        }

        private static void Set(Skeleton skeleton, JointType type, SkeletonPoint position)
        {
            skeleton.Joints[type] = new Joint { JointType = type, Position = position, TrackingState = JointTrackingState.Tracked };
        }
    }
}
