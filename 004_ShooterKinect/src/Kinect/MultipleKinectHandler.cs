/*
 * Merges skeleton updates from several IProvideKinectData sources into per-player state, keeping
 * for each PlayerVisualizer one PlayerKinectSkeletonWrapper per provider. The singleton's
 * constructor registers SensorsHandler.CurrentInstance as the first provider, starts the WCF
 * service through KinectServiceHandler and loads the setup; remote providers join later through
 * AddKinectProvider. On every provider update, each player's wrapper for that provider is
 * re-matched to one of the provider's new skeletons by comparing it with its previous skeleton. If
 * any player is left unmatched, the new skeletons are also compared with that player's skeletons
 * from other providers, and then the handler raises its own SkeletonsUpdated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SharedCode;
using System.Collections.ObjectModel;
using Microsoft.Kinect;
using System.ComponentModel;
using ShooterKinect.WCF;
using System.ServiceModel;

namespace ShooterKinect.Kinect
{
    public class MultipleKinectHandler : NotifyObject, IProvideKinectData
    {
        #region Properties

        private KinectServiceHandler _Service;
        /// <summary>
        /// Created and started by the constructor, so the service runs as soon as the singleton
        /// exists.
        /// </summary>
        public KinectServiceHandler Service
        {
            get { return _Service; }
            set
            {
                if (value != _Service)
                {
                    _Service = value;
                    NotifyPropertyChanged("Service");
                }
            }
        }
      

        private ObservableCollection<IProvideKinectData> _KinectDataProvider;
        /// <summary>
        /// The constructor adds SensorsHandler.CurrentInstance as the first entry, and
        /// AddKinectProvider appends the rest.
        /// </summary>
        public ObservableCollection<IProvideKinectData> KinectDataProvider
        {
            get { return _KinectDataProvider; }
            set
            {
                if (value != _KinectDataProvider)
                {
                    _KinectDataProvider = value;
                    NotifyPropertyChanged("KinectDataProvider");
                }
            }
        }


     
        #endregion

        #region Static Properties
        private static MultipleKinectHandler _CurrentInstance;
        /// <summary>
        /// Created on first read, so whichever code first touches CurrentInstance, a
        /// WCFClientDataProvider constructor included, triggers the constructor's service start and
        /// settings load.
        /// </summary>
        public static MultipleKinectHandler CurrentInstance
        {
            get
            {
                if (_CurrentInstance == null)
                {
                    _CurrentInstance = new MultipleKinectHandler();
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
        #endregion

        #region Constructors
        public MultipleKinectHandler()
        {
            this.KinectDataProvider = new ObservableCollection<IProvideKinectData>();
            this.KinectDataProvider.Add(SensorsHandler.CurrentInstance);
            // Both handlers listen to the local sensor and run in subscription order, so proximity
            // matching runs first and MainSensor_SkeletonsUpdated can then override its result by
            // TrackingId.
            SensorsHandler.CurrentInstance.SkeletonsUpdated +=
              new PropertyChangedEventHandler(IProvideKinectDataObjects_SkeletonsUpdated);

            SensorsHandler.CurrentInstance.SkeletonsUpdated += MainSensor_SkeletonsUpdated;
            // CreateService must come before StartService, which reads the host's state without a
            // null check.
            this.Service = new KinectServiceHandler();
            this.Service.CreateService();
            this.Service.StartService();


            SensorsHandler.CurrentInstance.CurrentSetup.SetupPosition = true;
            SensorsHandler.CurrentInstance.CurrentSetup.Load("MainSettings.txt");
        }

        #endregion

        /// <summary>
        /// For the local sensor, binds each player's wrapper to the skeleton whose TrackingId
        /// equals the player's KinectTrackingID. Example: KinectTrackingID 5 with skeletons of ids
        /// 3 and 5 gives the wrapper the id-5 skeleton; if no id matches, the wrapper keeps what it
        /// held. It runs whether or not a game is running or debug mode is on.
        /// </summary>
        void MainSensor_SkeletonsUpdated(object sender, PropertyChangedEventArgs e)
        {
            if (sender is IProvideKinectData)
            {
                IProvideKinectData sensor = sender as IProvideKinectData;
                if(sensor != null)
                {
                    foreach (PlayerVisualizer pv in Visualizers.CurrentInstance.AllVisualizers)
                    {
                        PlayerKinectSkeletonWrapper playerwrapper = pv.MultipleKinectSkeletons.FirstOrDefault(wrapper => wrapper.Source == sensor);

                        if(playerwrapper != null)
                        {
                            foreach (Skeleton skel in sensor.SkeletonsWithPosition)
                            {
                                if (pv.KinectTrackingID == skel.TrackingId)
                                {
                                    playerwrapper.Skeleton = skel;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Step one re-finds each player's skeleton in this provider by passing the wrapper's
        /// previous skeleton and each new one to EqualProx. Step two runs only when some player was
        /// not re-found and compares the new skeletons with that player's skeletons from other
        /// providers, carrying the player's identity across sensors.
        /// </summary>
        void IProvideKinectDataObjects_SkeletonsUpdated(object sender, PropertyChangedEventArgs e)
        {
            // Matching happens only while a game runs or in debug mode, but SkeletonsUpdated below
            // is raised in every case.
            if (SensorsHandler.CurrentInstance.GameIsRunning || SensorsHandler.CurrentInstance.Debugmode)
            {
                if (sender is IProvideKinectData)
                {
                    IProvideKinectData sensor = sender as IProvideKinectData;
                    if (sensor != null)
                    {
                        bool trackersuccess = false;
                        // Set when any player's skeleton from this sensor was not found again, so
                        // that the search through the other sensors runs.
                        bool anyLost = false;
                        foreach (PlayerVisualizer pv in Visualizers.CurrentInstance.AllVisualizers)
                        {
                            // Reset per player, so a player with no wrapper or a null previous
                            // skeleton counts as lost.
                            trackersuccess = false;
                            PlayerKinectSkeletonWrapper playerwrapper = pv.MultipleKinectSkeletons.FirstOrDefault(wrapper => wrapper.Source == sensor);

                            if (playerwrapper != null && playerwrapper.Skeleton != null)
                            {
                                foreach (Skeleton skel in sensor.SkeletonsWithPosition)
                                {
                                    // The first new skeleton that EqualProx accepts replaces the
                                    // old one; later candidates are not checked.
                                    trackersuccess = playerwrapper.Skeleton.EqualProx(skel);

                                    if (trackersuccess)
                                    {
                                        playerwrapper.Skeleton = skel;
                                        break;
                                    }
                                }
                            }
                            // Example: with three players where only the second is not re-found,
                            // the flags are false, true, false and anyLost ends true.
                            anyLost = anyLost || !trackersuccess;
                        }


                        // The fallback loops over all players, not only lost ones, so a player
                        // found in step one can still be reassigned here when a skeleton from
                        // another provider matches.
                        if (anyLost)
                        {
                            foreach (PlayerVisualizer pv in Visualizers.CurrentInstance.AllVisualizers)
                            {
                                // The same player's wrappers from the other providers serve as
                                // references; mywrapper is the one for this provider and receives
                                // the match.
                                IEnumerable<PlayerKinectSkeletonWrapper> playerwrappers = pv.MultipleKinectSkeletons.Where(wrapper => wrapper.Source != sensor);
                                PlayerKinectSkeletonWrapper mywrapper = pv.MultipleKinectSkeletons.FirstOrDefault(wrapper => wrapper.Source == sensor);

                                if (playerwrappers != null && mywrapper != null)
                                {
                                    foreach (PlayerKinectSkeletonWrapper pwrp in playerwrappers)
                                    {
                                        if (pwrp.Skeleton != null)
                                        {
                                            foreach (Skeleton skel in sensor.SkeletonsWithPosition)
                                            {
                                                trackersuccess = pwrp.Skeleton.EqualProx(skel);

                                                if (trackersuccess)
                                                {
                                                    mywrapper.Skeleton = skel;
                                                    break;
                                                }
                                            }

                                            // The first other provider that yields a match ends
                                            // the search for this player.
                                            if (trackersuccess)
                                                break;
                                        }
                                    }
                                }
                            }

                        }
                    }
                }
            }

            // Raised with this handler as sender after any matching, so listeners read the updated
            // wrappers.
            if (SkeletonsUpdated != null)
            {
                SkeletonsUpdated(this, new PropertyChangedEventArgs("SkeletonsUpdated"));
            }
        }

    

        /// <summary>
        /// Subscribes to the new provider and gives every existing player a wrapper for it with a
        /// null skeleton; such wrappers count as lost in step one and are filled only by the
        /// fallback match against other providers. Players created later get their wrappers from
        /// AddVisualizer.
        /// </summary>
        public void AddKinectProvider(IProvideKinectData kinect)
        {
            kinect.SkeletonsUpdated += IProvideKinectDataObjects_SkeletonsUpdated;
            this.KinectDataProvider.Add(kinect);

            foreach (PlayerVisualizer pv in Visualizers.CurrentInstance.AllVisualizers)
            {
                pv.MultipleKinectSkeletons.Add(new PlayerKinectSkeletonWrapper() { Source = kinect, Skeleton = null });
            }

            // Any extra provider marks the local sensor as no longer the only one.
            SensorsHandler.CurrentInstance.IsOnlySensor = false;
        }

        /// <summary>
        /// Creates a player through Visualizers and gives it one empty wrapper per current
        /// provider, keeping the one-wrapper-per-provider rule for new players.
        /// </summary>
        public PlayerVisualizer AddVisualizer()
        {
            PlayerVisualizer pv = Visualizers.CurrentInstance.AddVisualizer();
            foreach (IProvideKinectData sens in this.KinectDataProvider)
            {
                pv.MultipleKinectSkeletons.Add(new PlayerKinectSkeletonWrapper() { Source = sens, Skeleton = null });
            }

            return pv;
        }


        public Skeleton[] AllSkeletons
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public Skeleton[] TrackedSkeletons
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public Skeleton[] SkeletonsWithPosition
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public event PropertyChangedEventHandler SkeletonsUpdated;
    }
}
