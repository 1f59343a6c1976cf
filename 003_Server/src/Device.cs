/*
 * Wraps the TCP socket to one player's phone and drives that player through the game. Setup runs
 * synchronously: IdentifyPlayer and AskIfReady each send a line and block on a single reply. Go
 * then sends "GO" and switches the socket to an asynchronous read loop, where each "shoot" message
 * is hit-tested against the other players in ShooterGame.CurrentInstance. A hit lowers the
 * target's health, and health at zero sets the target device's PlayerDeath event.
 */
using System.Net.Sockets;
using System.Text;
using SharedCode;

namespace Server
{
using global::Server.Game;
using System;
using System.Collections.Generic;
    using System.Threading;

    public class Device: NotifyObject
    {
        private int _DeviceId;
        private Socket _CommunicationSocket;
        /// <summary>
        /// Set by the GamePlayer constructor. PlayerTag reads it, so it must be linked before Send
        /// or a read logs anything.
        /// </summary>
        public GamePlayer _Player;
        private ManualResetEvent _PlayerDeath;
        

        public Device(int deviceId, Socket connectionSocket)
        {
            DeviceId = deviceId;
            CommunicationSocket = connectionSocket;
            // Starts unsignaled. HandleShoot on another device sets it when this player's health
            // reaches zero, and a ManualResetEvent stays signaled until it is reset.
            PlayerDeath = new ManualResetEvent(false);
             
       }

        public int DeviceId
        {
            get { return _DeviceId; }
            set
            {
                if (value != _DeviceId)
                {
                    _DeviceId = value;
                    this.NotifyPropertyChanged("DeviceId");
                }
            }
        }

        public Socket CommunicationSocket
        {
            get { return _CommunicationSocket; }
            set
            {
                _CommunicationSocket = value;
            }
        }

        public ManualResetEvent PlayerDeath
        {
            get { return _PlayerDeath; }
            set
            {
                _PlayerDeath = value;
            }
        }

        #region Comunication
        /// <summary>
        /// The message is ASCII-encoded and ended with a newline. Any exception, including one from
        /// a closed socket, is logged and returned as false instead of thrown.
        /// </summary>
        public bool Send(string sMessage)
        {
            try
            {
                byte[] sendBuf = Encoding.ASCII.GetBytes(sMessage + "\n");
                CommunicationSocket.Send(sendBuf);
                Logger.Log(LogType.State, PlayerTag, "Message Sent to : " + CommunicationSocket.RemoteEndPoint + " " + sMessage);
                return true;
            }
            catch (Exception ex)
            {
                Logger.Error("Device:" + DeviceId, ex.Message);
                return false;
            }    
        }

         
        /// <summary>
        /// Returns "" without reading when the send fails, so callers see an empty reply. A failed
        /// read still throws.
        /// </summary>
        private string SendAndReply(string sMessage)
        {
            if (Send(sMessage))
            {
                return ReadBlockingData();
            }
            return "";
            
        }

        /// <summary>
        /// Takes whatever one Receive returns, up to 1024 bytes, as the whole reply, then trims it.
        /// The SocketException raised on a zero-byte read is not caught here and reaches the caller
        /// of IdentifyPlayer or AskIfReady.
        /// </summary>
        private string ReadBlockingData()
        {
            byte[] data = new byte[1024];
            int recv = CommunicationSocket.Receive(data);
            // A read of zero bytes means that the phone has closed its connection.
            if (recv == 0)
            {
                throw new SocketException((int)SocketError.Disconnecting);
            }
            char[] mychars = new char[recv];
            Decoder d = Encoding.UTF8.GetDecoder();
            d.GetChars(data, 0, recv, mychars, 0);
            String s = new String(mychars);
            Logger.Log(LogType.State, PlayerTag, "Message Rec: " + s);
            return s.Trim(); 
        }

        /// <summary>
        /// Each call makes a new ReadDataObject, so each pending receive gets its own buffer. The
        /// loop must start only after the blocking handshake, because both read from the same
        /// socket.
        /// </summary>
        private void SetupDataReadListener()
        {
            ReadDataObject rdo = new ReadDataObject();
            rdo.thisSocket = _CommunicationSocket;

            // Each receive handles one buffer and then rearms itself through HandleDeviceMessage,
            // until a read of zero bytes or a broken connection shows that the phone has gone.
            _CommunicationSocket.BeginReceive(rdo.dataBuffer, 0, rdo.dataBuffer.Length,
             SocketFlags.None, new AsyncCallback(OnDataReceived), rdo);
        }

        private void OnDataReceived(IAsyncResult asyn)
        {
            ReadDataObject rdo = (ReadDataObject)asyn.AsyncState;
            int recv;
            try
            {
                recv = rdo.thisSocket.EndReceive(asyn);
            }
            catch (SocketException ex)
            {
                // The phone's connection broke (it was reset): this read loop ends, as on a close.
                Logger.Error("Device:" + DeviceId, ex.Message);
                return;
            }
            // A zero-byte read leaves no receive pending, so the loop stops here.
            if (recv == 0)
            {
                return;
            }
            char[] mychars = new char[recv + 1];
            Decoder d = Encoding.UTF8.GetDecoder();
            d.GetChars(rdo.dataBuffer, 0, recv, mychars, 0);
            String s = new String(mychars);
            // A message is whatever one receive delivered. Two lines that arrive together come
            // through as one string, and only its start is matched.
            HandleDeviceMessage(s.Trim());

        }
                
        #endregion Comunication

        public void WelcomeMessage()
        {
            Send("Welcome!, PLease wait for other Players");
        }

        #region PlayerHandling
        /// <summary>
        /// Sends "ID:" followed by the joined ids, so {2, 4} gives "ID:2:4", and expects "name:id"
        /// back. The reply "Red:2" sets Name to "Red" and Id to 2. A null or empty list, an empty
        /// reply or a non-numeric id returns false and leaves the player unchanged.
        /// </summary>
        public bool IdentifyPlayer(int[] idList)
        {
            if (idList != null && idList.Length > 0)
            {
                string  Response = SendAndReply("ID:" + ComCode.ArrayToString(idList, ":"));
                string[] sSeparatedId = Response.Split(':');
                int playerId;
                if (sSeparatedId.Length < 2 || !int.TryParse(sSeparatedId[1], out playerId))
                {
                    return false;
                }
                _Player.Name = sSeparatedId[0];
                _Player.Id = playerId;
                return true;
            }
            return false;
        }
                      
        /// <summary>
        /// True only when the trimmed reply is "yes" in any letter case. A failed send gives "" and
        /// so returns false.
        /// </summary>
        public bool AskIfReady()
        {
            if (SendAndReply("READY").ToLower() == "yes")
            {
                return true;
            }
            return false ;
        }

        public bool Go()
        {
            Send("GO");

            //enter a shooting mod event listener
            SetupDataReadListener();
            
            Logger.Log(LogType.State, PlayerTag, "Player in the ground and started to shoot!!!"); 
            return true;
        }

        public void Win()
        {
            Send("win");
        }

        /// <summary>
        /// Built from the current Name and Id, so before IdentifyPlayer the tag reads "(Player:0)".
        /// </summary>
        public string  PlayerTag
        {
            get 
            {
                return _Player.Name + "(Player:" + _Player.Id + ")";
            }
        }
        #endregion PlayerHandling

        #region ReactionToDeviceMessages


        /// <summary>
        /// The test is case-insensitive and matches only the start, so "SHOOT" and "shoot now" both
        /// count. Other messages are ignored, but the listener is rearmed either way.
        /// </summary>
        private  void HandleDeviceMessage(string sMessage)
        {
            
            if (sMessage.ToLower().StartsWith("shoot"))
            {
                HandleShoot();
            }

            //now listen the devices as long as it's still running
            SetupDataReadListener();
        }

        /// <summary>
        /// Works on a copy from GetPlayersList and leaves out the shooter by Id. Each other player
        /// is tested with a ray from the shooter's left shoulder, running along the elbow-to-wrist
        /// direction, against a box around the target's joints. A missing skeleton counts as a
        /// miss, and one shot can hit several players.
        /// </summary>
        private void HandleShoot()
        {
            //get current player coordinates
            //get other users coordinates
            //find the intersection between current player vector and the other user


            List<GamePlayer> playerList = ShooterGame.CurrentInstance.GetPlayersList();
            List<GamePlayer> otherPlayers = new List<GamePlayer>();

            //create a list of all other players
            foreach (GamePlayer p in playerList)
            {
                if (this._Player.Id != p.Id)
                    otherPlayers.Add(p);
            }

            if (otherPlayers.Count > 0)
            {
                foreach (GamePlayer p in otherPlayers)
                {
                    bool hit = GeometryHandlers.CheckPlayerShooted(this._Player.Visualizer.PlayerSkeleton, p.Visualizer.PlayerSkeleton);
                    if (hit)
                    {
                        // Each hit removes 10 health; with the starting 50 a player dies on the
                        // fifth hit. Two phones shooting the same player at once take turns here,
                        // so no hit is lost.
                        lock (p)
                        {
                            // The decrease goes through the CurrentHealth setter, which also
                            // updates the target's health bar.
                            p.CurrentHealth -= 10; //change injury state
                            if (p.CurrentHealth <= 0) //is player dead
                            {
                                p.Device.PlayerDeath.Set(); //set death event
                            }
                        }
                    }
                }
            }

        }


        #endregion ReactionToDeviceMessages

        #region dataObjects
        /// <summary>
        /// Callback state for BeginReceive: the socket on which the receive is ended and the
        /// 1024-byte buffer it fills.
        /// </summary>
        private class ReadDataObject
        {
            public Socket thisSocket;
            public byte[] dataBuffer = new byte[1024];
        }
        #endregion dataobjects
    }


}
