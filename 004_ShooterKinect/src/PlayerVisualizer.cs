/*
 * Holds one player's bindable state: name, ID, health, colour-image position, head picture and the
 * Kinect tracking ID that links it to skeleton data. Setters ignore unchanged values and raise
 * notifications, some also for dependent properties. PlayerSkeleton chooses, among skeletons
 * attached from several sensors, the one with the most tracked joints, and Position derives from
 * it. TakePic only raises a flag; SensorsHandler fills Picture on a later update and clears the
 * flag.
 */
using ShooterKinect.Kinect;
using Microsoft.Kinect;
using SharedCode;
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace ShooterKinect
{
    public class PlayerVisualizer : NotifyObject
    {
        private int _ID;
        /// <summary>
        /// Starts empty so Display falls back to the ID; Name must stay non-null because Display
        /// calls Equals on it.
        /// </summary>
        private string _Name = "";
        private double _HealthPercentage = 100;
        private ColorImagePoint _DisplayPosition;
        private bool _HasSkeleton;
        private int _KinectTrackingID;
        private bool _TakePicture;
        private WriteableBitmap _Picture;
        private bool _PictureIsSet;


        /// <summary>
        /// Null by default. PlayerSkeleton reads its Count whenever HasSkeleton is true, so the
        /// list must be assigned before HasSkeleton is set.
        /// </summary>
        public List<PlayerKinectSkeletonWrapper> MultipleKinectSkeletons
        {
            get { return _MultipleKinectSkeletons; }
            set
            {
                if (value != _MultipleKinectSkeletons)
                {
                    _MultipleKinectSkeletons = value;
                    NotifyPropertyChanged("MultipleKinectSkeletons");
                }
            }
        }
        private List<PlayerKinectSkeletonWrapper> _MultipleKinectSkeletons;

        /// <summary>
        /// Also notifies Display, which falls back to the ID when Name is empty.
        /// </summary>
        public int ID
        {
            get { return _ID; }
            set 
            {
                if (value != _ID)
                {
                    _ID = value;
                    NotifyPropertyChanged("ID");
                    NotifyPropertyChanged("Display");
                }
            }
        }

        public double HealthPercentage
        {
            get { return _HealthPercentage; }
            set 
            {
                if (value != _HealthPercentage)
                {
                    _HealthPercentage = value;
                    NotifyPropertyChanged("HealthPercentage");
                }
            }
        }

        public string Name
        {
            get { return _Name; }
            set
            {
                if (value != _Name)
                {
                    _Name = value;
                    NotifyPropertyChanged("Name");
                    NotifyPropertyChanged("Display");
                }
            }
        }

        /// <summary>
        /// For example, with Name empty and ID 3 this shows "3"; with Name "Ann" it shows "Ann".
        /// </summary>
        public string Display
        {
            get { return (Name.Equals("") ? ID.ToString() : Name); }
        }

        public ColorImagePoint DisplayPosition
        {
            get { return _DisplayPosition; }
            set 
            {
                if (value != _DisplayPosition)
                {
                    _DisplayPosition = value;
                    NotifyPropertyChanged("DisplayPosition");
                }
            }
        }

        /// <summary>
        /// Falls back to the origin when no skeleton is available.
        /// </summary>
        public SkeletonPoint Position
        {
            get { return (PlayerSkeleton != null) ? PlayerSkeleton.Position : new SkeletonPoint() { X=0,Y=0,Z=0}; }
        }

        public bool HasSkeleton
        {
            get { return _HasSkeleton; }
            set 
            { 
                if (value!= _HasSkeleton)
                {
                    _HasSkeleton = value;
                    NotifyPropertyChanged("HasSkeleton");
                }
            }
        }

        /// <summary>
        /// Also raises PlayerSkeleton and Position notifications so bindings re-read them after a
        /// re-match.
        /// </summary>
        public int KinectTrackingID
        {
            get { return _KinectTrackingID; }
            set 
            {
                if (value != _KinectTrackingID)
                {
                    _KinectTrackingID = value;
                    NotifyPropertyChanged("KinectTrackingID");
                    NotifyPropertyChanged("PlayerSkeleton");
                    NotifyPropertyChanged("Position");
                }
            }
        }

        /// <summary>
        /// Returns the wrapper with the highest TrackedNotInferredJoints, and ties keep the earlier
        /// entry. Counts of 12, 18 and 18 select index 1. Returns null without a skeleton or
        /// attached wrappers.
        /// </summary>
        public Skeleton PlayerSkeleton
        {
            get
            {
                if (HasSkeleton && MultipleKinectSkeletons.Count > 0)
                {
                    PlayerKinectSkeletonWrapper returnWrapper = MultipleKinectSkeletons[0];
                    int maxTrackingJoints = MultipleKinectSkeletons[0].TrackedNotInferredJoints;

                    for (int i = 1; i < MultipleKinectSkeletons.Count;i++)
                    {
                        int current = MultipleKinectSkeletons[i].TrackedNotInferredJoints;
                        if (current > maxTrackingJoints)
                        {
                            maxTrackingJoints = current;
                            returnWrapper = MultipleKinectSkeletons[i];
                        }
                    }
                    return returnWrapper.Skeleton;
                }
                return null;
            }
        }

        /// <summary>
        /// A pending picture request, read and cleared by SensorsHandler once the head joint is
        /// tracked.
        /// </summary>
        public bool TakePicture
        {
            get { return _TakePicture; }
            set
            {
                if (value != _TakePicture)
                {
                    _TakePicture = value;
                    NotifyPropertyChanged("TakePicture");
                }
            }
        }

        public WriteableBitmap Picture
        {
            get { return _Picture; }
            set
            {
                if (value != _Picture)
                {
                    _Picture = value;
                    NotifyPropertyChanged("Picture");
                }
            }
        }

        public bool PictureIsSet
        {
            get { return _PictureIsSet; }
            set
            {
                if (value != _PictureIsSet)
                {
                    _PictureIsSet = value;
                    NotifyPropertyChanged("PictureIsSet");
                }
            }
        }

        /// <summary>
        /// Only sets the flag; the crop arrives later, during a skeleton update with the colour
        /// stream enabled.
        /// </summary>
        public void TakePic()
        {
            TakePicture = true;
        }
    }
}
