/*
 * Forwards skeletons from the shared SensorsHandler to a WCF host service once calibration is
 * done. A single lazily created instance subscribes to SkeletonsUpdated in its constructor. Each
 * update transforms the positioned skeletons with the current setup's matrix and sends them with
 * the client ID that RegisterClient returned. ConnectToServer must succeed first, because sending
 * is skipped until it sets the connected and running flags. Every property setter raises
 * PropertyChanged only when the value actually changes, and the status view rebuilds its text from
 * those notifications.
 */
using System;
using Microsoft.Kinect;
using System.ComponentModel;
using SharedCode;
using ShooterKinect.Kinect;
using ShooterKinect;

namespace KinectClient
{
    public class ClientKinectHandler : NotifyObject {


        
            static ClientKinectHandler _CurrentInstance;

            HostFunctionsClient _ServiceClient;
            bool _isClientRunning;
            bool _isClientConnected;
            int _ClientID;
            string _ServerAddress;
            SensorsHandler _Handler;


            public ClientKinectHandler()
            {
                // Subscribing here means the instance starts receiving skeleton updates as soon as
                // it is built, before any server connection exists.
                this.Handler = SensorsHandler.CurrentInstance;
                this.Handler.SkeletonsUpdated += new System.ComponentModel.PropertyChangedEventHandler(Handler_SkeletonsUpdated);
            }


            public void FindPCs()
            {



            }

            public static ClientKinectHandler CurrentInstance
        {
            get {
                // The first read builds the handler, which also hooks it to
                // SensorsHandler.CurrentInstance.
                if (_CurrentInstance == null)
                {
                    _CurrentInstance = new ClientKinectHandler();
                }
                return _CurrentInstance; }
            set { if (value != _CurrentInstance) _CurrentInstance = value; }
        }

        public HostFunctionsClient ServiceClient
        {
            get { return _ServiceClient; }
            set { if (value != _ServiceClient)
            { _ServiceClient = value;
              NotifyPropertyChanged("ServiceClient");
            } }
        }

        public Setup CurrentSetup
        {
            // This is a read-only view of the sensor handler's setup, so replacing Handler changes
            // which Setup this returns.
            get { return this.Handler.CurrentSetup; }

        }

        public bool isClientRunning
        {
            get { return _isClientRunning; }
            set { if (value != _isClientRunning) { _isClientRunning = value; NotifyPropertyChanged("isClientRunning"); } }
        }

        public bool isClientConnected
        {
            get { return _isClientConnected; }
            set { if (value != _isClientConnected) { _isClientConnected = value; NotifyPropertyChanged("isClientConnected"); } }
        }

        public int ClientID { get { return _ClientID; } set { if (value != _ClientID) { _ClientID = value; NotifyPropertyChanged("ClientID"); } } }

        public string ServerAddress { get { return _ServerAddress; } set { if (value != _ServerAddress) { { _ServerAddress = value; NotifyPropertyChanged("ServerAddress"); } } } }


        public SensorsHandler Handler { get { return _Handler; } set { if (value != _Handler) { _Handler = value; NotifyPropertyChanged("Handler"); } } }



        /// <summary>
        /// Returns an empty string on success, otherwise the exception text for display; on failure
        /// the client is not connected. An earlier client is released first.
        /// </summary>
        public string ConnectToServer()
        {
            string result = "";
            try
            {
                // The earlier proxy is aborted rather than closed, so a faulted channel from a
                // previous attempt cannot throw here before the new proxy is built.
                if (ServiceClient != null)
                {
                    ServiceClient.Abort();
                }
                // The endpoint configuration name must match one in the application config.
                // ServerAddress goes between the net.tcp scheme and port 8000, followed by the
                // service path.
                ServiceClient = new HostFunctionsClient("NetTcpBinding_HostFunctions", "net.tcp://" + ServerAddress + ":8000/ShooterKinect/Service/Host");
                // The host returns the ID that every later SendSkeletons call carries. The flags
                // are set only after this returns, so a failed registration leaves the client
                // unconnected.
                ClientID = ServiceClient.RegisterClient();
                isClientConnected = true;
                isClientRunning = true;
            }
            catch (Exception e)
            {
                // The full exception text goes back to the caller for display, and isClientRunning
                // keeps whatever value it had.
                result = e.ToString();
                isClientConnected = false;
                Logger.Error("ClientKinectHandler.ConnectToServer(): " + e.Source, e.Message + System.Environment.NewLine + e.ToString());
            }

            return result;
        }

        void Handler_SkeletonsUpdated(object sender, PropertyChangedEventArgs e)
        {
            // Updates that arrive before SetupCompleted is true are dropped, not buffered.
            if (CurrentSetup.SetupCompleted)
            {
                // The output array has the input's length, and slot i holds skeleton i expressed
                // in the setup's coordinate system through TransformMatrix.
                Skeleton[] skels = new Skeleton[SensorsHandler.CurrentInstance.SkeletonsWithPosition.Length];
                int i = 0;
                
                foreach (Skeleton s in SensorsHandler.CurrentInstance.SkeletonsWithPosition)
                {
                    skels[i] = s.NewCoordinateSystem(CurrentSetup.TransformMatrix);
                    i++;
                }

                // The connection and emptiness checks happen inside SendSkeletonsToServer, so this
                // transform still runs while disconnected.
                this.SendSkeletonsToServer(skels);

            }
        }

        /// <summary>
        /// Does nothing when not connected and running or when there are no skeletons; a send
        /// failure is logged and the next update simply tries again, unless it faulted the channel:
        /// then the client is no longer connected, and Connect makes a new one.
        /// </summary>
        public void SendSkeletonsToServer(Skeleton[] skeletons)
        {
            if (isClientConnected && isClientRunning && skeletons != null && skeletons.Length > 0)
            {
                try
                {
                    // This is a request-reply call on the update path, so each send waits for the
                    // host's reply before the handler returns.
                    ServiceClient.SendSkeletons(ClientID, skeletons);

                }
                catch (Exception e)
                {
                    Logger.Error("Error sending skeletons", e.ToString());
                    // A faulted WCF channel cannot be reused, so recovery needs a new
                    // ConnectToServer call, which aborts this proxy.
                    if (ServiceClient.State == System.ServiceModel.CommunicationState.Faulted)
                    {
                        isClientConnected = false;
                    }
                }
            }
        }
    }
}
