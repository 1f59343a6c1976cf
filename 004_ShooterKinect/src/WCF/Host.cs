using System.Diagnostics;
using System.Linq;
using System.ServiceModel;
using System.Collections.ObjectModel;
using SharedCode;
using Microsoft.Kinect;

namespace ShooterKinect.WCF
{
    /// <summary>
    /// the host we are running as server on for all other wcf clients
    /// </summary>
    public class Host : NotifyObject, HostFunctions
    {
        private static Host _CurrentInstance;

        /// <summary>
        /// our id counter
        /// </summary>
        private int ClientIDCounter;

        public Host()
        {
            // Like Visualizers, building a Host makes it the shared CurrentInstance.
            _CurrentInstance = this;
            _Clients = new ObservableCollection<WCFClientDataProvider>();
            Logger.Log(LogType.Success, "Host", "Started Listening!");
        }

        /// <summary>
        /// Gets or sets the current instance.
        /// </summary>
        /// <value>
        /// The current instance.
        /// </value>
        public static Host CurrentInstance
        {
            get
            {
                if (_CurrentInstance == null)
                {
                    _CurrentInstance = new Host();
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

        private ObservableCollection<WCFClientDataProvider> _Clients;

        /// <summary>
        /// Gets or sets the clients.
        /// </summary>
        /// <value>
        /// The clients.
        /// </value>
        public ObservableCollection<WCFClientDataProvider> Clients
        {
            get { return _Clients; }
            set
            {
                if (value != _Clients)
                {
                    _Clients = value;
                    NotifyPropertyChanged("Clients");
                }
            }
        }


        /// <summary>
        /// Registers the client.
        /// </summary>
        /// <returns></returns>
        public int RegisterClient()
        {
            // IDs start at 1 and increase with every registration; a client keeps its ID until the
            // host is gone.
            ClientIDCounter++;
            WCFClientDataProvider newclient = new WCFClientDataProvider(ClientIDCounter);
            Clients.Add(newclient);
            if (Debugger.IsAttached)
            {
                Logger.Log(LogType.Success, "Host", "Client connected: " + ClientIDCounter);
            }
            return ClientIDCounter;
        }


        /// <summary>
        /// Sends the skeletons.
        /// </summary>
        /// <param name="clientid">The clientid.</param>
        /// <param name="skeletonswithposition">The skeletonswithposition.</param>
        public void SendSkeletons(int clientid, Skeleton[] skeletonswithposition)
        {
            // Skeletons from an ID that was never registered are logged and then dropped.
            var player = Clients.FirstOrDefault(cli => cli.ClientID == clientid);
            if (Debugger.IsAttached)
            {
                // Logged for every packet, and only while a debugger is attached, so release runs
                // stay quiet.
                Logger.Log(LogType.Success, "Host", "Client skeletondata received: " + clientid);
            }
            if (player != null)
                player.UpdateSkeletons(skeletonswithposition);
        }



    }




}
