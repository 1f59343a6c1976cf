#region namespaces

using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Kinect;
using SharedCode;
using Microsoft.Xna.Framework;

#endregion

namespace ShooterKinect
{
    /// <summary>
    /// Camera placement. Every change to position or orientation rebuilds TransformMatrix, which is
    /// then kept in step with them.
    /// </summary>
    public class Setup : NotifyObject
    {
        private Vector3 _KinectSensorPosition = new Vector3(0, 0, 0);
        private Vector3 _KinectOrientation = new Vector3(0, 0, 0);

        public Setup()
        {
            _KinectSensorPosition = new Vector3(0,0,0);
            BuildMatrix();
        }

        /// <summary>
        /// Gets or sets the kinect sensor position.
        /// </summary>
        /// <value>
        /// The kinect sensor position.
        /// </value>
        public Vector3 KinectSensorPosition
        {
            get { return _KinectSensorPosition; }
            set
            {
                if (value != _KinectSensorPosition)
                {
                    _KinectSensorPosition = value;
                    NotifyPropertyChanged("KinectSensorPosition");
                }
                // BuildMatrix runs even when the value is unchanged, so assigning the same
                // position still refreshes the matrix.
                BuildMatrix();
            }
        }

        /// <summary>
        /// Gets or sets the kinect orientation.
        /// </summary>
        /// <value>
        /// The kinect orientation.
        /// </value>
        public Vector3 KinectOrientation
        {
            get { return _KinectOrientation; }
            set
            {
                if (value != _KinectOrientation)
                {
                    _KinectOrientation = value;
                    NotifyPropertyChanged("KinectOrientation");
                }
                // As with the position, the matrix is rebuilt on every assignment, changed or not.
                BuildMatrix();
            }
        }

        /// <summary>
        /// True only after both the position step and the orientation step have been marked done.
        /// </summary>
        public bool SetupCompleted { get { return SetupPosition && SetupOrientation; } }

        private Matrix _TransformMatrix;

        /// <summary>
        /// Gets or sets the transform matrix.
        /// </summary>
        /// <value>
        /// The transform matrix.
        /// </value>
        public Matrix TransformMatrix
        {
            get { return _TransformMatrix; }
            set
            {
                if (value != _TransformMatrix)
                {
                    _TransformMatrix = value;
                    NotifyPropertyChanged("TransformMatrix");
                }
            }
        }

        bool _SetupPosition;
        public bool SetupPosition
        {
            get { return _SetupPosition; }
            set
            {
                if (value != _SetupPosition)
                {
                    _SetupPosition = value;
                    NotifyPropertyChanged("SetupPosition");
                    // SetupCompleted has no field of its own, so listeners are told it may have
                    // changed whenever one of its two inputs does.
                    NotifyPropertyChanged("SetupCompleted");
                }
            }
        }

        bool _SetupOrientation;
        public bool SetupOrientation
        {
            get { return _SetupOrientation; }
            set
            {
                if (value != _SetupOrientation)
                {
                    _SetupOrientation = value;
                    NotifyPropertyChanged("SetupOrientation");
                    // Same as for SetupPosition: a change here can flip SetupCompleted.
                    NotifyPropertyChanged("SetupCompleted");
                }
            }
        }

        bool _SetupLoadedFromFile;
        /// <summary>
        /// Gets a value indicating whether this setup was loaded from file.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [setup loaded from file]; otherwise, <c>false</c>.
        /// </value>
        public bool SetupLoadedFromFile
        {
            get { return _SetupLoadedFromFile; }
            set
            {
                if (value != _SetupLoadedFromFile)
                {
                    _SetupLoadedFromFile = value;
                    NotifyPropertyChanged("SetupLoadedFromFile");
                }
            }
        }



        /// <summary>
        /// Builds the matrix.
        /// </summary>
        public void BuildMatrix()
        {
            // Uses the current orientation and position together; these are the only inputs to the
            // matrix.
            this.TransformMatrix = Extensions.CreateCoordinatesystemTransformMatrix(this.KinectOrientation, this.KinectSensorPosition);
        }

        /// <summary>
        /// Loads the specified filename.
        /// </summary>
        /// <param name="filename">The filename.</param>
        public void Load(string filename)
        {
            if (!System.IO.File.Exists(filename))
                return;
            string[] lines = System.IO.File.ReadAllLines(filename);
            KinectSensorPosition = ParseVector(lines[0]);
            KinectOrientation = ParseVector(lines[1]);
            SetupPosition = true;
            SetupOrientation = true;
            SetupLoadedFromFile = true;
        }
        /// <summary>
        /// Saves to the specified filename.
        /// </summary>
        /// <param name="filename">The filename.</param>
        public void Save(string filename)
        { 
            System.IO.File.WriteAllLines(filename, new string[] { FormatVector(KinectSensorPosition), FormatVector(KinectOrientation) });
        }

        /// <summary>
        /// One vector a line, "X Y Z", in a form that reads the same under any culture.
        /// </summary>
        private static string FormatVector(Vector3 v)
        {
            return string.Join(" ", new float[] { v.X, v.Y, v.Z }.Select(f => f.ToString("R", System.Globalization.CultureInfo.InvariantCulture)).ToArray());
        }

        private static Vector3 ParseVector(string line)
        {
            float[] f = line.Split(' ').Select(t => float.Parse(t, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
            return new Vector3(f[0], f[1], f[2]);
        }
    }

    /// <summary>
    /// Holds all visualizers. We need to keep them in a singleton/alwys aware way, because the visualizers have
    /// a lot of information, which need to be preserved. we dont wanna start from 0 on every run!
    /// Also we need to set them in the Kinecthandler and stuff, so they need to be a singleton
    /// </summary>
    public class Visualizers : NotifyObject
    {
        /// <summary>
        /// Constructing an instance replaces the static CurrentInstance, so a second "new
        /// Visualizers()" takes over the shared one.
        /// </summary>
        public Visualizers() 
        {
            AllVisualizers = new System.Collections.ObjectModel.ObservableCollection<PlayerVisualizer>();

            // IDs start at 1 and only go up until Reset, so an ID is never reused while
            // visualizers are being added.
            _UniqueIDs = 1;
            _CurrentInstance = this;
        }

        public int NumberOfPlayers()
        {
            int items = 0;
            foreach (var item in AllVisualizers)
            {
                // Counts only visualizers that hold a skeleton; empty ones are not players.
                if (item.HasSkeleton)
                    items++;
            }
            return items;
        }

        public PlayerVisualizer GetVisualizer(int id)
        {
            // Returns null when no visualizer has this ID.
            return AllVisualizers.Where(s => s.ID == id).FirstOrDefault();
        }
        public PlayerVisualizer AddVisualizer()
        {
            // A new visualizer starts empty with no skeleton, so NumberOfPlayers does not count it
            // until one is assigned.
            var vizzy = new PlayerVisualizer() { MultipleKinectSkeletons = new List<PlayerKinectSkeletonWrapper>(), ID = _UniqueIDs, HasSkeleton = false };
            _UniqueIDs++;
            AllVisualizers.Add(vizzy);
            return vizzy;
        }

        /// <summary>
        /// Removes the not complete visualizers. Necessary because depending what we do (distance setup / room setup)
        /// we need more or less visualizers.
        /// </summary>
        public void RemoveNotSetVisualizers()
        {
            // Works on a copied list taken from CurrentInstance, so removing items from
            // AllVisualizers does not disturb the enumeration. A visualizer counts as not set when
            // its Name is empty.
            var notsetvisualizers = CurrentInstance.AllVisualizers.Where(vis => vis.Name.Length==0).ToList();
            try
            {
                for (int i = 0; i < notsetvisualizers.Count; i++)
                {
                    AllVisualizers.Remove(notsetvisualizers[i]);
                }
            }
            catch (System.Exception e)
            {
                Logger.Error("AllVisualizers.RemoveNotSetVisualizers", e.ToString());
            }
        }

        public void Reset()
        {
            AllVisualizers.Clear();
            // Restarts IDs at 1, so IDs handed out before the reset may be given out again.
            _UniqueIDs = 1;
        }

        #region properties

        private System.Collections.ObjectModel.ObservableCollection<PlayerVisualizer> _AllVisualizers;
        /// <summary>
        /// Gets or sets all visualizers.
        /// </summary>
        /// <value>
        /// All visualizers.
        /// </value>
        public System.Collections.ObjectModel.ObservableCollection<PlayerVisualizer> AllVisualizers
        {
            get { return _AllVisualizers; }
            set
            {
                if (value != _AllVisualizers)
                {
                    _AllVisualizers = value;
                    NotifyPropertyChanged("AllVisualizers");
                }
            }
        }

        private static Visualizers _CurrentInstance;
        /// <summary>
        /// Current instance... static! is created only once around the whole app runs
        /// </summary>
        public static Visualizers CurrentInstance
        {
            get
            {
                // Created on first access when no instance exists yet.
                if (_CurrentInstance == null)
                {
                    _CurrentInstance = new Visualizers();
                }
                return _CurrentInstance;
            }
            set
            {
                if (value != _CurrentInstance)
                {
                    _CurrentInstance = value;
                }
            }
        }

        private int _UniqueIDs;
        #endregion

    }
}
