/*
 * Common shape of a skeleton source, local sensor or remote client: three skeleton arrays and an
 * update event that consumers subscribe to.
 */
using Microsoft.Kinect;
using System.ComponentModel;

namespace ShooterKinect
{
    public interface IProvideKinectData
    {
        Skeleton[] AllSkeletons { get; set; }
        Skeleton[] TrackedSkeletons { get; set; }
        Skeleton[] SkeletonsWithPosition { get; set; }

        event PropertyChangedEventHandler SkeletonsUpdated;
    }
}
