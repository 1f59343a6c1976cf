/*
 * Runs one networked round of the Kinect shooter. StartNewGame resets state, and Go accepts TCP
 * players until the configured count is reached, waits until the Kinect sees them all, then starts
 * a manager thread and one thread per player. Each player thread identifies and readies its phone,
 * counts down _allPlayersReady and then waits on _startShooting. PlayersManager opens that gate
 * once the countdown reaches zero, seeds the field and starts the position loop, which streams
 * JSON state to each device. Worker threads are kept in _ThreadsList so the next reset can abort
 * them, but the UDP discovery echo thread is never added and never stops.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Threading;
using Server.Game;
using ShooterKinect;
using Microsoft.Kinect;
using Server.GameObjects;
using Server.DataStructure;
using SharedCode;

namespace Server
{
    /// <summary>
    /// Handles New connections and comunnicates with each player.
    /// </summary>
    public class Server : NotifyObject
    {
        /// <summary>
        /// Backlog passed to Listen, so up to four connection requests can queue while Accept is
        /// handling an earlier one.
        /// </summary>
        private const int MAX_NUMBER_PENDING_CONN_REQ = 4;
        /// <summary>
        /// When this equals 1, Go accepts one player fewer than MaxNumOfPlayersAllowed and skips
        /// the wait for the Kinect to see every connected player.
        /// </summary>
        private int onePlayer;

        /// <summary>
        /// Set by every constructor call, so it returns whichever Server was constructed most
        /// recently.
        /// </summary>
        private static Server _CurrentInstance;
        public static Server CurrentInstance
        {
            get { return _CurrentInstance; }
            set
            {
                if (value != _CurrentInstance)
                {
                    _CurrentInstance = value;
                }
            }
        }

        /// <summary>
        /// The constructor clamps this to at least 2 and at most
        /// ComCode.KINECT_MAX_NUMBER_OF_PLAYERS, but the setter itself does no clamping.
        /// </summary>
        private int _MaxNumOfPlayersAllowed;
        public int MaxNumOfPlayersAllowed
        {
            get { return _MaxNumOfPlayersAllowed; }
            set { _MaxNumOfPlayersAllowed = value; }
        }

        private IProvideKinectData _KinectPlayerPositioner;
        public IProvideKinectData KinectPlayerPositioner
        {
            get { return _KinectPlayerPositioner; }
            set { _KinectPlayerPositioner = value; }
        }

        /// <summary>
        /// Go closes and recreates this socket on every call, so each round binds the listening
        /// port again.
        /// </summary>
        private Socket _listeningSocket;
        /// <summary>
        /// Tells Go that a listening socket from an earlier call exists and must be closed before
        /// the port is bound again.
        /// </summary>
        private bool _TCPSocketInstantiated;
        /// <summary>
        /// Set once the discovery thread starts and never cleared, so a Server runs only one
        /// discovery thread.
        /// </summary>
        private bool _UDPSocketInstantiated;
        private ShooterGame _ShooterGame;
        /// <summary>
        /// Next player id. It advances only after a player is added successfully, and ResetServer
        /// sets it back to 0, so each round's ids are consecutive from 0.
        /// </summary>
        private int _UniqueId;

        private List<Thread> _ThreadsList;
        /// <summary>
        /// Manual-reset gate that every player thread waits on after signalling ready, and that
        /// PlayersManager opens when gameplay starts.
        /// </summary>
        private ManualResetEvent _startShooting;
        /// <summary>
        /// Go sizes this to the connected player count, and each player thread signals it exactly
        /// once, either when it is ready or in its catch block when it fails before that.
        /// </summary>
        private CountdownEvent _allPlayersReady;

        private object _SyncPlayers = new object();

        private string _AllLog;
        private string _UIMessage;
        private List<int> _PlayersIdList;

        /// <summary>
        /// Raises the change notification only when a different ShooterGame instance is assigned,
        /// which ResetServer does every round.
        /// </summary>
        public ShooterGame SGame
        {
            get { return _ShooterGame; }
            set
            {
                if (value != _ShooterGame)
                {
                    _ShooterGame = value;
                    NotifyPropertyChanged("SGame");
                }
            }
        }
        /// <summary>
        /// Filled by AddToAllLog and emptied by ResetServer, and every change raises a
        /// notification.
        /// </summary>
        public string AllLog
        {
            get { return _AllLog; }
            set
            {
                if (value!=_AllLog)
                {
                    _AllLog = value;
                    NotifyPropertyChanged("AllLog");
                }
            }
        }
        public string UIMessage
        {
            get { return _UIMessage; }
            set
            {
                if (value != _UIMessage)
                {
                    _UIMessage = value;
                    NotifyPropertyChanged("UIMessage");
                }
            }
        }

        /// <summary>
        /// Clamp example: iMaxNumOfPlayers of 1 becomes 2, and a value above
        /// ComCode.KINECT_MAX_NUMBER_OF_PLAYERS is lowered to that limit.
        /// </summary>
        public Server(IProvideKinectData playerPositioner, int iMaxNumOfPlayers = ComCode.DEFAULT_NUMBER_OF_PLAYERS)
        {
            MaxNumOfPlayersAllowed = (iMaxNumOfPlayers > 2) ? iMaxNumOfPlayers : 2;
            if (MaxNumOfPlayersAllowed > ComCode.KINECT_MAX_NUMBER_OF_PLAYERS)
            { MaxNumOfPlayersAllowed = ComCode.KINECT_MAX_NUMBER_OF_PLAYERS; }

            KinectPlayerPositioner = playerPositioner;
            ResetServer(); // Reset Server;
            _TCPSocketInstantiated = false;
            _UDPSocketInstantiated = false;
            CurrentInstance = this;
        }
        /// <summary>
        /// Blocks the caller for the whole round, because Go returns as soon as the threads are
        /// launched and the checker thread is then joined until play is decided.
        /// </summary>
        public void StartNewGame()
        {
            Log("Server Started!");
            UIMessage = "Server Started!";

            ResetServer();
            SGame.ResetGame();
            
            Log("Variables Reinstantiated!");
            Go();

            // Join makes StartNewGame return only once ServerStatusAndResourcesChecker sees
            // GAMEPLAY with at most one player left, and only after that is the replay status set.
            Thread t = new Thread(ServerStatusAndResourcesChecker);
            t.Start();
            t.Join();
            SGame.Status = GameStatus.TOREPLAYE;
            Log("Game Ended!");
        }
        /// <summary>
        /// Leftover threads are aborted first, so no old worker touches the ids, events or game
        /// created below. The old ShooterGame is reset before it is replaced, and assigning the
        /// replacement raises the SGame notification.
        /// </summary>
        private void ResetServer(bool bResetGame = true)
        {
            if (_ThreadsList == null)
            {
                _ThreadsList = new List<Thread>();
            }
            else
            {
                ClearThreadList();
            }
            _UniqueId = 0;
            _PlayersIdList = new List<int>();
            _SyncPlayers = new object();

            AllLog = string.Empty;
            _startShooting = new ManualResetEvent(false);
            
            if (SGame == null)
            {
                SGame = new ShooterGame();
            }
            else
            {
                SGame.ResetGame();
                SGame = new ShooterGame();
            }

        }
        /// <summary>
        /// May block indefinitely, first on Accept until enough players connect and then on polling
        /// the Kinect. It returns right after starting the threads and does not wait for the round
        /// to finish.
        /// </summary>
        private void Go()
        {
            if (!_UDPSocketInstantiated)
            {
                Thread t = new Thread(SetupUDPNetworkDiscovery);
                t.Start();
                _UDPSocketInstantiated = true;
            }
            // Releases the previous round's socket before the same port is bound again below.
            if (_TCPSocketInstantiated)
            {
                _listeningSocket.Close();
            }
            _listeningSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            IPEndPoint ipEndPoint = new IPEndPoint(IPAddress.Any, ComCode.SERVER_LISTENING_PORT);
            _listeningSocket.Bind(ipEndPoint);
            _TCPSocketInstantiated = true;
            _listeningSocket.Listen(MAX_NUMBER_PENDING_CONN_REQ);
            Log("Socket was Instantiated and The Server started listning");
            // Example: with MaxNumOfPlayersAllowed at 4 and onePlayer at 0, the loop accepts until
            // SGame holds four players. A connection that fails adds no player, so the loop simply
            // accepts again.
            while (SGame.GetPlayersCount() < MaxNumOfPlayersAllowed - onePlayer)
            {
                Log("Waiting For More Players to Connect!");
                UIMessage = "Waiting for " + MaxNumOfPlayersAllowed + " players to connect!";
                SGame.Status = GameStatus.WAITING;
                Socket playerSocket = _listeningSocket.Accept();
                Device player;
                if ((player = ConnectNewPlayer(playerSocket)) != null)
                {
                    player.WelcomeMessage();
                }
                else {
                    Logger.Error("Server", "Something went wrong in establishing the connection with a client");
                }
            }

            SGame.Status = GameStatus.IDENTIFYING;
            Log("All players are there, start identification");
            int PC;
            // Polls every two seconds until the Kinect's visible player count reaches the
            // connected count; when onePlayer is 1 the wait is skipped entirely.
            while((PC = Visualizers.CurrentInstance.NumberOfPlayers())<SGame.GetPlayersCount() && onePlayer!=1)
            {
                if (PC == 0)
                {
                    Log("Don't be shy, all players step infront of the Kinect");
                    UIMessage = "Don't be shy, all players step infront of the Kinect";
                }
                else
                {
                    Log("I see less players than the connected ones!!");
                    UIMessage = "I see less players than the connected ones!!";
                }
                Thread.Sleep(2000);
            }
            Log("All Player are recognized now, Start Identification");
            UIMessage = "Wait till all playes get indentified";

            // Aborts any threads left from earlier in this round before new ones start.
            ClearThreadList();

            _startShooting = new ManualResetEvent(false);

            // One count per connected player; PlayersManager blocks on this until every player
            // thread has signalled.
            _allPlayersReady = new CountdownEvent(SGame.GetPlayersCount());
            if (_PlayersIdList == null)
            {
                _PlayersIdList = new List<int>();
            }
            else
            {
                _PlayersIdList.Clear();
            }

            // These Kinect visualizer ids are what StartPlayer offers each phone during
            // identification.
            foreach (PlayerVisualizer pv in Visualizers.CurrentInstance.AllVisualizers)
            {
                _PlayersIdList.Add(pv.ID);
            }
            
            // The manager thread and each player thread are recorded in _ThreadsList so
            // ClearThreadList can abort them at the next reset.
            Thread t1 = new Thread(PlayersManager);
            _ThreadsList.Add(t1);
            t1.Start();
            foreach (GamePlayer player in SGame.GetPlayersList())
            {
                Thread t = new Thread(StartPlayer);
                t.Start(player);
                _ThreadsList.Add(t);
            }

        }
        /// <summary>
        /// Returns the new Device, or null when any step throws; the player and its device share
        /// one id. On failure _UniqueId is not advanced, so the next connection reuses that id.
        /// </summary>
        private Device ConnectNewPlayer(Socket playerSocket)
        {
            try
            {
                playerSocket.ReceiveTimeout = -1; //infinite wait
                playerSocket.SendTimeout = -1;

                Device newDevice = new Device(_UniqueId, playerSocket);
                GamePlayer newPlayer = new GamePlayer(newDevice);
                newPlayer.Id = _UniqueId;
                SGame.AddPlayer(newPlayer);
                Log("One more player was connected: " + _UniqueId);
                _UniqueId++;
                return newDevice;
            }
            catch (Exception e)
            {
                Logger.Error("Server",e.Message);
                return null;
            }
        }
        /// <summary>
        /// Returns once the round is played out: in gameplay with at most one player left.
        /// </summary>
        private void ServerStatusAndResourcesChecker()
        {
            // Polls once a second, and while the status is anything other than GAMEPLAY it keeps
            // looping regardless of player count.
            while (SGame.Status != GameStatus.GAMEPLAY || SGame.GetPlayersCount() > 1)
            {
                Thread.Sleep(1000);
                 
            }
        }
        private void PlayersManager()
        {
            //Wait till all players check ready;
            _allPlayersReady.Wait();

            // The status and the field are set before _startShooting opens, so released player
            // threads begin in gameplay with the health packages already present.
            SGame.Status = GameStatus.GAMEPLAY;
            
            InitGameField();

            _startShooting.Set();
            Thread.Sleep(200);
            ShooterKinect.Kinect.SensorsHandler.CurrentInstance.StartGame();
            // The position loop runs until aborted, so it is added to _ThreadsList, where
            // ClearThreadList can end it.
            Thread t = new Thread(PositionChangedHandler);
            _ThreadsList.Add(t);
            t.Start();
        }
        /// <summary>
        /// Four packages of 10 extra health each, all at y = 0. GameField gives them consecutive
        /// ids and marks them Added, so the first position pass sends them to every player.
        /// </summary>
        private void InitGameField()
        {
            SGame.Field.AddHealthPackage(10, 0.0f, 0.0f, 0.0f);
            SGame.Field.AddHealthPackage(10, 1.0f, 0.0f, 1.0f);
            SGame.Field.AddHealthPackage(10, -4.0f, 0.0f, 2.0f);
            SGame.Field.AddHealthPackage(10, 1.5f, 0.0f, 2.5f);
        }
        /// <summary>
        /// Each pass sends every player its own state plus the health packages whose LatestAction
        /// is not Nothing, then resets those actions and drops the packages that were picked up.
        /// The loop runs forever and ends only when the thread is aborted.
        /// </summary>
        private void PositionChangedHandler()
        {
            while (true)
            {
                // temp is cleared for each player, yet after the loop it still holds every changed
                // package. A package marked Added or Removed keeps that mark for the whole pass,
                // so the last player's scan collects all of them.
                List<HealthPackage> temp = new List<HealthPackage>();
                foreach (GamePlayer player in SGame.GetPlayersList())
                {
                    temp.Clear();
                    XYZPosition pplayer;
                    // A player with no bound visualizer is treated as standing at the origin.
                    if (player.Visualizer != null)
                    {
                        pplayer=new XYZPosition(player.Visualizer.Position.X, player.Visualizer.Position.Y, player.Visualizer.Position.Z);
                    }
                    else
                    {
                        pplayer=new XYZPosition(0.0f,0.0f,0.0f);
                    }
                   
                    foreach (var healthPckg in SGame.Field.HealthPackagesList)
                    {
                        if (healthPckg.LatestAction!= MovableObjectAction.Nothing)
                        {
                            temp.Add(healthPckg);
                        }
                        bool CheckHealthpackage=false;
                        // Packages already marked Removed earlier in this pass are skipped, so
                        // each package's health is handed out at most once.
                        if (healthPckg.LatestAction != MovableObjectAction.Removed)
                        {
                            CheckHealthpackage=GeometryHandlers.CheckPlayerMovableObjectCollision(pplayer.ConvertVector3(), healthPckg.Position.ConvertVector3());
                        }
                        if (CheckHealthpackage)
                        {
                            // Example: a player at 90 health who touches a package with
                            // ExtraHealth 10 goes to 100; any upper bound is up to GamePlayer.
                            player.CurrentHealth += healthPckg.ExtraHealth;
                            healthPckg.LatestAction = MovableObjectAction.Removed;
                            if (!temp.Contains(healthPckg))
                            {
                                temp.Add(healthPckg);
                            }
                        }
                    }
                    // Prepare data to be sent;
                    CommunicationInfo pInfo = new CommunicationInfo();
                    
                    //set Player Info to be sent;
                    pInfo.CurrentPlayer = new PlayerInfo();
                    pInfo.CurrentPlayer.HealthLevel = (int)player.CurrentHealth;
                    pInfo.CurrentPlayer.Id = player.Id;
                    pInfo.CurrentPlayer.LatestAction = MovableObjectAction.Moved;
                    pInfo.CurrentPlayer.Name = player.Name;
                    pInfo.CurrentPlayer.Position = pplayer;

                    //All other objects (health packages)
                    pInfo.MovableObjectsList.AddRange(temp);

                    // The serialized state goes only to this player's own device.
                    string sInfo = pInfo.Json();
                    player.Device.Send(sInfo);

                }
                // Removal waits until every player has been sent this pass, so players later in
                // the pass still receive the package marked Removed.
                List<HealthPackage> toBeRemoved = new List<HealthPackage>();
                foreach (var healthpackage in temp)
                {
                    if (healthpackage.LatestAction == MovableObjectAction.Removed)
                    {
                        toBeRemoved.Add(healthpackage);
                    }
                    // Resetting to Nothing stops an unchanged package from being sent again on
                    // later passes.
                    healthpackage.LatestAction = MovableObjectAction.Nothing;
                }

                foreach (var healthpack in toBeRemoved)
                {
                    SGame.Field.HealthPackagesList.Remove(healthpack);
                }
                Thread.Sleep(ComCode.UPDATE_INTERVAL_PLAYERS_POSITION);
            }
        }
        /// <summary>
        /// Runs on its own thread for one player, who arrives as an object through Thread.Start.
        /// </summary>
        private void StartPlayer(object player)
        {
            GamePlayer currentPlayer = (GamePlayer)player;
            bool signalled = false;
            try
            {
                while (true)
                {
                    // Asks the phone to identify itself against the visualizer ids the Kinect
                    // captured, falling back to ids 1 and 2 when there were none. The loop ends
                    // only when identification succeeds and the player then answers ready.
                    if (currentPlayer.Device.IdentifyPlayer((_PlayersIdList.Count > 0) ? _PlayersIdList.ToArray() : new int[] { 1, 2 }))
                    {
                        PlayerVisualizer ppv=Visualizers.CurrentInstance.GetVisualizer(currentPlayer.Id);
                        if (ppv != null)
                        {
                            ppv.Name = currentPlayer.Name;
                        }

                        if (currentPlayer.Device.AskIfReady())
                        {
                            break;
                        }
                    }
                }
                // Null when the Kinect has no visualizer for this id, in which case naming and the
                // picture are skipped and the position loop places the player at the origin.
                currentPlayer.Visualizer = Visualizers.CurrentInstance.GetVisualizer(currentPlayer.Id);
                if (currentPlayer.Visualizer != null)
                {
                    currentPlayer.Visualizer.Name = currentPlayer.Name;
                    currentPlayer.Visualizer.TakePic();
                }
                
                // Each player signals once, after its visualizer is bound; a player that fails
                // before this is signalled off in the catch below.
                _allPlayersReady.Signal();
                // Tells the catch block whether this thread has already counted itself off.
                signalled = true;
                _startShooting.WaitOne();

                // Starts the device, then parks the thread until the device reports the player's
                // death.
                currentPlayer.Device.Go();
                currentPlayer.Device.PlayerDeath.WaitOne();
                Thread.Sleep(800);
                HandlePlayerDeath(currentPlayer);
                
                // Resets the shared gate and waits on it again, so after handling its death the
                // thread stays parked until the gate reopens or the thread is aborted.
                _startShooting.Reset();
                _startShooting.WaitOne();
            }
            catch (Exception e)
            {
                // A phone that fails before it is ready (it closed or its connection broke) leaves
                // the round and is counted off, so PlayersManager does not wait for it. A reset's
                // abort is not such a failure.
                if (!signalled && !(e is ThreadAbortException))
                {
                    SGame.removePlayerAndCheckWinner(currentPlayer);
                    _allPlayersReady.Signal();
                }
                Thread.CurrentThread.Abort(e);
            }
        }
        /// <summary>
        /// Aborts every recorded thread, then empties the list so the next round records only its
        /// own threads.
        /// </summary>
        private void ClearThreadList()
        {
            foreach (Thread t in _ThreadsList)
            {
                t.Abort();
            }
            _ThreadsList.Clear();
        }
        /// <summary>
        /// The death message is replaced by a winner message when the removal leaves a winner, and
        /// that winner's device is told it won.
        /// </summary>
        private void HandlePlayerDeath(GamePlayer deadPlayer)
        {
            UIMessage = deadPlayer.Name + " died!";
            GamePlayer winner = SGame.removePlayerAndCheckWinner(deadPlayer);
            if (winner != null)
            {
                UIMessage = winner.Name + " is the winner!";
                winner.Device.Win();
            }

        }
        /// <summary>
        /// Echoes each datagram of up to 1024 bytes back to its sender, after printing it to the
        /// console as ASCII. ReceiveFrom overwrites Remote with the sender's endpoint, and that
        /// endpoint is what SendTo replies to.
        /// </summary>
        public void SetupUDPNetworkDiscovery()
        {
            byte[] data = new byte[1024];
            IPEndPoint ipep = new IPEndPoint(IPAddress.Any, ComCode.SERVER_DISCOVERY_LISTENING_PORT);
            Socket UDPSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            UDPSocket.Bind(ipep);
            IPEndPoint Sender = new IPEndPoint(IPAddress.Any, 0);
            EndPoint Remote = Sender;
            int recv;
            while (true)
            {
                data = new byte[1024];
                recv = UDPSocket.ReceiveFrom(data, ref Remote);
                Console.WriteLine(Encoding.ASCII.GetString(data, 0, recv));
                UDPSocket.SendTo(data, recv, SocketFlags.None, Remote);
            }
        }
        /// <summary>
        /// Each message goes both to Logger and to AllLog.
        /// </summary>
        private void Log(string sMessage)
        {
            Logger.Log(LogType.Info,"Server", sMessage);
            AddToAllLog(sMessage);

        }
        /// <summary>
        /// Example: "Game Ended!" appends "Server:\tGame Ended!\n", and every append raises the
        /// AllLog change notification.
        /// </summary>
        private void AddToAllLog(string sMessage)
        {
            AllLog += "Server:\t" + sMessage +"\n";
        }


    }
}
