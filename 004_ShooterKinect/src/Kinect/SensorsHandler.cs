/*
 * Keeps one SingleSensorHandler per Kinect sensor, adding and removing them as the sensor
 * collection reports status changes, behind a lazily created singleton. Each sensor's
 * SkeletonsUpdated event feeds AllSensors_SkeletonsUpdated. That handler copies that sensor's
 * skeleton arrays and, unless IsClientSensor is set, matches tracking IDs to PlayerVisualizer
 * entries and creates players while no game runs. It also maps positions into colour-image
 * coordinates and crops head pictures on request, then raises its own SkeletonsUpdated. StartGame
 * stops player creation, and StopandResetAll clears every player and allows creation again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media.Imaging;
using Microsoft.Kinect;
using SharedCode;
using System.Windows;

namespace ShooterKinect.Kinect
{
    public class SensorsHandler : NotifyObject, IProvideKinectData
    {
        /// <summary>
        /// Only sizes the initial _allSkeletons array; the array is replaced by the reporting
        /// sensor's own array on every update.
        /// </summary>
        private const int skeletonCount = 6; 
        private Skeleton[] _allSkeletons = new Skeleton[skeletonCount];

        /// <summary>
        /// Backing field for the singleton; filled on the first read of CurrentInstance.
        /// </summary>
        private static SensorsHandler _CurrentInstance;

        private ObservableCollection<SingleSensorHandler> _AllSensors;

        private Skeleton[] _TrackedSkeletons;

        private Skeleton[] _SkeletonsWithPosition;

        private bool _Debugmode;
        private bool _GameIsRunning;
        /// <summary>
        /// Defaults to true; only while true are players whose tracking ID matched no current
        /// skeleton re-bound to leftover skeletons.
        /// </summary>
        private bool _IsOnlySensor = true;
        /// <summary>
        /// When true, ID matching, player creation, position mapping and picture cropping are
        /// skipped; the arrays are still copied and SkeletonsUpdated is still raised.
        /// </summary>
        private bool _IsClientSensor;

        private Setup _CurrentSetup;

        /// <summary>
        /// AllSensors must exist before the event subscription and ConnectToAllSensors, since both
        /// look up and add handlers in it. _CurrentSetup is assigned last, so AngleInRadian cannot
        /// be read until construction finishes.
        /// </summary>
        private SensorsHandler(){
            AllSensors = new ObservableCollection<SingleSensorHandler>();

            KinectSensor.KinectSensors.StatusChanged += new System.EventHandler<StatusChangedEventArgs>(KinectSensors_StatusChanged);
            ConnectToAllSensors();

            _CurrentSetup = new Setup();
        }

        public Setup CurrentSetup
        {
            get { return _CurrentSetup; }
            set
            {
                if (value != _CurrentSetup)
                {
                    _CurrentSetup = value;
                    NotifyPropertyChanged("CurrentSetup");
                }
            }
        }

        public bool IsClientSensor
        {
            get { return _IsClientSensor; }
            set
            {
                if (value != _IsClientSensor)
                {
                    _IsClientSensor = value;
                    NotifyPropertyChanged("IsClientSensor");
                }
            }
        }

        /// <summary>
        /// Returns the Y component of the setup's KinectOrientation, so CurrentSetup must not be
        /// null when this is read.
        /// </summary>
        public double AngleInRadian
        {
            get { return CurrentSetup.KinectOrientation.Y; }
        }
        /// <summary>
        /// Changed only by StartGame and StopandResetAll, and raises no change notification.
        /// </summary>
        public bool GameIsRunning {
            get { return _GameIsRunning;}
        }
        
        public bool Debugmode
        {
            get { return _Debugmode; }
            set
            {
                if (value != _Debugmode)
                {
                    _Debugmode = value;
                    NotifyPropertyChanged("Debugmode");
                }
            }
        }

        public bool IsOnlySensor
        {
            get { return _IsOnlySensor; }
            set
            {
                if (value != _IsOnlySensor)
                {
                    _IsOnlySensor = value;
                    NotifyPropertyChanged("IsOnlySensor");
                }
            }
        }

        /// <summary>
        /// Unlike AllSkeletons, this and SkeletonsWithPosition raise no notification; they are
        /// replaced by reference on each sensor update.
        /// </summary>
        public Skeleton[] TrackedSkeletons
        {
            get { return _TrackedSkeletons; }
            set { _TrackedSkeletons = value; }
        }

        public Skeleton[] SkeletonsWithPosition
        {
            get { return _SkeletonsWithPosition; }
            set { _SkeletonsWithPosition = value; }
        }

        public Skeleton[] AllSkeletons
        {
            get
            {
                return _allSkeletons;
            }

            // Notifies on every assignment, even when the same array is assigned again.
            set
            {
                _allSkeletons = value;
                NotifyPropertyChanged("AllSkeletons");
            }
        }

        public ObservableCollection<SingleSensorHandler> AllSensors
        {
            get { return _AllSensors; }
            set
            {
                if (value != _AllSensors)
                {
                    _AllSensors = value;
                    NotifyPropertyChanged("AllSensors");
                }
            }
        }

        /// <summary>
        /// The first read builds the instance, which also starts every attached sensor. Setting
        /// null makes the next read build a fresh instance.
        /// </summary>
        public static SensorsHandler CurrentInstance
        {
            get
            {
                if (_CurrentInstance == null)
                {
                    _CurrentInstance = new SensorsHandler();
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

        /// <summary>
        /// Handles status changes by sensor reference. Connected plus unknown adds, starts and
        /// subscribes a handler; Disconnected plus known stops, unsubscribes and removes it. Any
        /// other status for a known sensor, Connected included, goes to HandleNewStatus, and events
        /// for unknown sensors are ignored.
        /// </summary>
        private void KinectSensors_StatusChanged(object sender, StatusChangedEventArgs e)
        {
            if (e.Sensor == null)
                return;

            SingleSensorHandler existing = AllSensors.FirstOrDefault(hndl => hndl.Sensor == e.Sensor);

            if (e.Status == KinectStatus.Connected && existing == null)
            {
                existing = new SingleSensorHandler(e.Sensor);
                existing.Start();
                existing.SkeletonsUpdated += new PropertyChangedEventHandler(AllSensors_SkeletonsUpdated);

                AllSensors.Add(existing);
            }
            else if (e.Status == KinectStatus.Disconnected && existing != null)
            {
                existing.Stop();
                existing.SkeletonsUpdated -= AllSensors_SkeletonsUpdated;
                AllSensors.Remove(existing);
            }
            else if (existing != null)
            {
                existing.HandleNewStatus(e.Status);
            }
        }

        private void AllSensors_SkeletonsUpdated(object sender, PropertyChangedEventArgs e)
        {
            // With several sensors, the three arrays always reflect whichever sensor reported most
            // recently.
            if (AllSensors.Count > 0 && sender != null && sender is SingleSensorHandler)
            {
                SingleSensorHandler handler = sender as SingleSensorHandler;

                AllSkeletons = handler.AllSkeletons;
                TrackedSkeletons = handler.TrackedSkeletons;
                SkeletonsWithPosition = handler.SkeletonsWithPosition;

                if (!IsClientSensor)
                {
                    #region ID-search
                    //Assigning ID's to trackingIDs -----------------
                    //Make List of all Skeletons from all sensors
                    List<Skeleton> newSkel = new List<Skeleton>();
                    // SkeletonsWithPosition must be non-null here, because AddRange rejects a null
                    // collection.
                    newSkel.AddRange(SkeletonsWithPosition);

                    // All players that already have a skeleton.
                    List<PlayerVisualizer> playersWithSkeleton = Visualizers.CurrentInstance.AllVisualizers.Where(s=>s.HasSkeleton).ToList();
                    // Joins players to skeletons on tracking ID, so newSkel ends up holding only
                    // skeletons no player has claimed.
                    List<Skeleton> connectedSkeletons = (from person in playersWithSkeleton
                                                         from skeletons in newSkel
                                                         where person.KinectTrackingID == skeletons.TrackingId
                                                         select skeletons).ToList();

                     

                    foreach (Skeleton connected in connectedSkeletons)
                    {
                        newSkel.Remove(connected);
                    }
                    //NotSetVisualizer is a visualizer which has not been connected to a KinectSkeleton
                    if (IsOnlySensor && connectedSkeletons.Count != playersWithSkeleton.Count)
                    {
                        // A count mismatch means some players' IDs matched no current skeleton.
                        // For example, with players A (ID 5) and B (ID 7) and skeletons 5 and 9, B
                        // is collected here and then takes ID 9, leaving newSkel empty.
                        var notSetVisList = new List<PlayerVisualizer>();                       
                        foreach (PlayerVisualizer dude in playersWithSkeleton)
                        {
                            bool found = false;
                            foreach(Skeleton skel in connectedSkeletons)
                            {
                                if (skel.TrackingId == dude.KinectTrackingID)
                                {
                                    found = true;
                                    break;
                                }
                            }
                            if(!found)
                            {
                                notSetVisList.Add(dude);
                            }
                        } 
                        
                        //Two Players one not set, one set
                        //Just one skeleton left
                        //Its first point is set with player without skeleton
                        foreach (PlayerVisualizer player in notSetVisList)
                        {
                            // Players beyond the number of leftover skeletons keep their old
                            // tracking ID.
                            if (newSkel.Count > 0)
                            {
                                player.KinectTrackingID = newSkel[0].TrackingId;
                                newSkel.Remove(newSkel[0]);
                            }
                        }
                    }

                    //"Create players" who already have a trackingid assigned and are not yet connected
                    //Those which have the same ID from a previous tracking, when the Skeleton appeared a second time
                    if (!_GameIsRunning)
                    {
                        // This runs whatever IsOnlySensor is. Before a game starts, each still
                        // unclaimed skeleton becomes a new player; during a game, unclaimed
                        // skeletons are ignored.
                        for (int i = 0; i < newSkel.Count; i++)
                        {
                            PlayerVisualizer newPlayer = MultipleKinectHandler.CurrentInstance.AddVisualizer();
                            newPlayer.KinectTrackingID = newSkel[i].TrackingId;
                            newPlayer.HasSkeleton = true;
                        }
                    }
                    #endregion



                    //Recalculate Skeleton positions on image ---------------------
                    //Only if image is enabled
                    if (handler.Sensor.ColorStream.IsEnabled)
                    {
                        // Mapping to colour coordinates needs the colour stream's format, so the
                        // whole step is skipped while that stream is disabled.
                        foreach (PlayerVisualizer vis in Visualizers.CurrentInstance.AllVisualizers)
                        {
                            if (vis.HasSkeleton && vis.PlayerSkeleton != null)
                            {
                                vis.DisplayPosition = handler.Sensor.MapSkeletonPointToColor(vis.PlayerSkeleton.Position, handler.Sensor.ColorStream.Format);

                                if (vis.TakePicture)
                                {

                                    // If the head joint is not fully tracked, TakePicture stays
                                    // true and the crop is retried on the next update.
                                    Joint head = vis.PlayerSkeleton.Joints[JointType.Head];
                                    if (head.TrackingState == JointTrackingState.Tracked)
                                    {
                                        ColorImagePoint point = handler.Sensor.MapSkeletonPointToColor(vis.PlayerSkeleton.Joints[JointType.Head].Position, handler.Sensor.ColorStream.Format);

                                        // Builds a 100x100 box around the head, clamped at the
                                        // left and top edges. In a 640-wide image, a head at X 600
                                        // gives startX 550 and width 640 - 550 = 90.
                                        int startX = point.X - 50;
                                        if (startX < 0)
                                            startX = 0;
                                        int startY = point.Y - 50;
                                        if (startY < 0)
                                            startY = 0;

                                        int width = 100;
                                        if (width + startX > (int)handler.BitmapToShow.Width)
                                            width = (int)handler.BitmapToShow.Width - startX;

                                        int height = 100;
                                        if (height + startY > (int)handler.BitmapToShow.Height)
                                            height = (int)handler.BitmapToShow.Height - startY;

                                        WriteableBitmap picCrop = new WriteableBitmap(width, height, 96, 96, handler.BitmapToShow.Format, handler.BitmapToShow.Palette);

                                        // The stride is one full source row, and the buffer holds
                                        // the whole image so the region copy fits; the same stride
                                        // is used to write the crop.
                                        int stride = handler.BitmapToShow.PixelWidth * (handler.BitmapToShow.Format.BitsPerPixel / 8);
                                        var pixels = new byte[stride * handler.BitmapToShow.PixelHeight];
                                        handler.BitmapToShow.CopyPixels(new System.Windows.Int32Rect(startX, startY, width, height), pixels, stride, 0);
                                        picCrop.WritePixels(new System.Windows.Int32Rect(0, 0, width, height), pixels, stride, 0);

                                        vis.Picture = picCrop;
                                        // Clearing the flag makes each picture request one-shot.
                                        vis.TakePicture = false;
                                        vis.PictureIsSet = true;
                                    }
                                }
                            }

                        }
                        if (Debugmode)
                        {
                            // Debug skeleton drawing also happens only when the colour stream is
                            // enabled.
                            handler.DrawSkeletons(Visualizers.CurrentInstance.AllVisualizers.ToList());
                        }
                    }
                }

                // Copies the delegate before the null check so an unsubscribe between the check
                // and the call cannot leave it null.
                PropertyChangedEventHandler skeletonsUpdated = SkeletonsUpdated;
                if (skeletonsUpdated != null)
                {
                    skeletonsUpdated(this, new PropertyChangedEventArgs("SkeletonsUpdated"));
                }
            }
        }

        public event PropertyChangedEventHandler SkeletonsUpdated;

        /// <summary>
        /// Skips sensors that already have a handler, so repeated calls never duplicate handlers or
        /// subscriptions.
        /// </summary>
        public void ConnectToAllSensors()
        {
            foreach (KinectSensor sensor in KinectSensor.KinectSensors)
            {
                SingleSensorHandler handler = AllSensors.FirstOrDefault(hndl => hndl.Sensor == sensor);
                if (handler == null)
                {
                    handler = new SingleSensorHandler(sensor);
                    handler.Start();
                    handler.SkeletonsUpdated += new PropertyChangedEventHandler(AllSensors_SkeletonsUpdated);
                    AllSensors.Add(handler);
                }
            }
        }

        /// <summary>
        /// The StatusChanged subscription stays in place, so a sensor reporting Connected
        /// afterwards is added again.
        /// </summary>
        public void DisconnectFromAllSensors()
        {
            foreach (SingleSensorHandler sensor in AllSensors)
            {
                sensor.Stop();
                sensor.SkeletonsUpdated -= AllSensors_SkeletonsUpdated;
            }
            AllSensors.Clear();
        }

        public void StartGame()
        {
            _GameIsRunning = true;
            // The flag is set first so later updates stop creating players.
            Visualizers.CurrentInstance.RemoveNotSetVisualizers();
        }

        /// <summary>
        /// After this, the next update with players cleared and no game running creates a player
        /// for every skeleton with a position.
        /// </summary>
        public void StopandResetAll()
        {
            Visualizers.CurrentInstance.AllVisualizers.Clear();
            _GameIsRunning = false;
        }
    }
}
