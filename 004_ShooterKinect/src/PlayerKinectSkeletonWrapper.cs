/*
 * Pairs one skeleton source with the skeleton last matched to a player from it, raising change
 * notifications when either is replaced.
 */
using Microsoft.Kinect;
using SharedCode;

namespace ShooterKinect
{
    public class PlayerKinectSkeletonWrapper : NotifyObject
    {
        #region Properties

        private IProvideKinectData _Source;
        public IProvideKinectData Source
        {
            get { return _Source; }
            set
            {
                if (value != _Source)
                {
                    _Source = value;
                    NotifyPropertyChanged("Source");
                }
            }
        }

        private Microsoft.Kinect.Skeleton _Skeleton;
        public Microsoft.Kinect.Skeleton Skeleton
        {
            get { return _Skeleton; }
            set
            {
                // Compared by reference, so assigning the same Skeleton object again sends no
                // notification.
                if (value != _Skeleton)
                {
                    _Skeleton = value;
                    NotifyPropertyChanged("Skeleton");               
                }
            }
        }

        /// <summary>
        /// Counts joints whose state is Tracked; Inferred and NotTracked joints are left out, and a
        /// null Skeleton gives 0.
        /// </summary>
        public int TrackedNotInferredJoints
        {
            get
            {
                int res = 0;

                if (Skeleton != null)
                    foreach (Microsoft.Kinect.Joint j in Skeleton.Joints)
                        if (j.TrackingState == JointTrackingState.Tracked)
                            res++;

                return res;
            }
        }
        #endregion
    }
}
