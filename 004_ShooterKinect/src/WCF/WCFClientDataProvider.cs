/*
 * Skeleton source fed by a remote client: constructing one registers it with
 * MultipleKinectHandler, and each UpdateSkeletons call stores the received array, derives the
 * filtered views and raises SkeletonsUpdated.
 */
using System.Linq;
using ShooterKinect.Kinect;
using SharedCode;
using Microsoft.Kinect;
using System.ComponentModel;

namespace ShooterKinect.WCF
{
    public class WCFClientDataProvider : NotifyObject, IProvideKinectData
    {
        #region Constructors
        /// <summary>
        /// Construction joins MultipleKinectHandler.CurrentInstance, which subscribes to this
        /// provider and adds a wrapper for it to every existing player.
        /// </summary>
        public WCFClientDataProvider(int id)
        {
            ClientID = id;
            ShooterKinect.Kinect.MultipleKinectHandler.CurrentInstance.AddKinectProvider(this);
        }
        #endregion

        #region Properties

        private int _ClientID;
        public int ClientID
        {
            get { return _ClientID; }
            set
            {
                if (value != _ClientID)
                {
                    _ClientID = value;
                    NotifyPropertyChanged("ClientID");
                }
            }
        }

        private Microsoft.Kinect.Skeleton[] _allSkeletons;
        public Microsoft.Kinect.Skeleton[] AllSkeletons
        {
            get { return _allSkeletons; }
            // Only this setter raises PropertyChanged; the two filtered arrays change silently and
            // are announced through SkeletonsUpdated.
            set { _allSkeletons = value; NotifyPropertyChanged("AllSkeletons"); }
        }

        private Microsoft.Kinect.Skeleton[] _TrackedSkeletons;
        public Microsoft.Kinect.Skeleton[] TrackedSkeletons
        {
            get { return _TrackedSkeletons; }
            set { _TrackedSkeletons = value; }
        }

        private Microsoft.Kinect.Skeleton[] _SkeletonsWithPosition;
        public Microsoft.Kinect.Skeleton[] SkeletonsWithPosition
        {
            get { return _SkeletonsWithPosition; }
            set { _SkeletonsWithPosition = value; }
        }
        #endregion 

        #region Public Functions
        public void UpdateSkeletons(Microsoft.Kinect.Skeleton[] skeletons)
        {
            AllSkeletons = skeletons;
            // Example: six skeletons with one Tracked, one PositionOnly and four NotTracked give
            // two with position and one tracked. A null array makes Where throw
            // ArgumentNullException.
            SkeletonsWithPosition = skeletons.Where(s => s.TrackingState == SkeletonTrackingState.Tracked || s.TrackingState == SkeletonTrackingState.PositionOnly).ToArray();
            TrackedSkeletons = SkeletonsWithPosition.Where(s => s.TrackingState == SkeletonTrackingState.Tracked).ToArray();


            // Raised after all three arrays are set, so handlers read all of them from the same
            // update.
            if (SkeletonsUpdated != null)
            {
                SkeletonsUpdated(this, new System.ComponentModel.PropertyChangedEventArgs("SkeletonsUpdated"));
            }
        } 
        #endregion


        public event System.ComponentModel.PropertyChangedEventHandler SkeletonsUpdated;
    }
}
