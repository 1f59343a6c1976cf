/*
 * Holds the current game: its players, teams, status and field. The constructor registers the new
 * game as CurrentInstance, which Device uses for hit tests. AddPlayer and
 * removePlayerAndCheckWinner keep PlayersCount in step with the list by hand. ResetGame empties
 * both and sets the status back to Loading.
 */
namespace Server.Game
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Net.Sockets;
    using System.Collections.ObjectModel;
    using global::Server;
    using SharedCode;
    using global::Server.DataStructure;

    [DataContract]
    public class ShooterGame : NotifyObject
    {
        private ObservableCollection<GamePlayer> _PlayersListBase;
        /// <summary>
        /// Built over PlayersListBase in the constructor. AddPlayer, removePlayerAndCheckWinner and
        /// ResetGame change the players through this wrapper.
        /// </summary>
        private NotifyCollectionChangedWrapper<GamePlayer> _PlayersList;
        private List<Team> _TeamsList;
        private GameStatus _Status;
        private static ShooterGame _CurrentInstance;
        private int _PlayersCount;
        private GameField _GameField;
        

        public ShooterGame()
        {
            PlayersListBase = new ObservableCollection<GamePlayer>();
            PlayersList = new NotifyCollectionChangedWrapper<GamePlayer>(PlayersListBase);
            TeamsList = new List<Team>();
            Status = GameStatus.Loading;
            PlayersCount = 0;
            // Each new game replaces CurrentInstance, so the game constructed last is the one that
            // Device sees.
            CurrentInstance = this;
            Field = new GameField();            
        }

        public void ResetGame()
        {
             PlayersList.Clear();
             PlayersCount = 0;
             Status = GameStatus.Loading;
             Field.Reset();
        }

        public void AddPlayer(GamePlayer newPlayer)
        {
            PlayersList.Add(newPlayer);
            PlayersCount += 1;
        }

        /// <summary>
        /// Returns the winner once exactly one player remains, and null otherwise. With three
        /// players, the first death leaves a count of 2 and returns null; the second leaves 1 and
        /// returns the remaining player.
        /// </summary>
        public GamePlayer removePlayerAndCheckWinner(GamePlayer deadPlayer)
        { 
            PlayersList.Remove(deadPlayer);
            PlayersCount -= 1;
            if (PlayersCount == 1)
            {
                return PlayersList[0];
            }
            
            return null;  
        }

        public List<GamePlayer> GetPlayersList()
         {
            
             // Returns a new List, so a caller's loop is not disturbed by adds or removes made
             // after the copy.
             return  _PlayersList.ToList<GamePlayer>();          
        }

        public NotifyCollectionChangedWrapper<GamePlayer> PlayersList
        {
            get { return _PlayersList; }
            set
            {
                if (value != _PlayersList)
                {
                    _PlayersList = value;
                    this.NotifyPropertyChanged("PlayersList");
                }
            }
        }

        /// <summary>
        /// Returns the same value as the PlayersCount property, through a method.
        /// </summary>
        public int GetPlayersCount()
        {
            return this._PlayersCount;
        }

        public int PlayersCount
        {
            get { return this._PlayersCount; }
            set
            {
                if (value != _PlayersCount)
                {
                    _PlayersCount = value;
                    this.NotifyPropertyChanged("PlayersCount");
                }
            }
        }

        public ObservableCollection<GamePlayer> PlayersListBase
        {
            get { return _PlayersListBase; }
            set
            {
                if (value != _PlayersListBase)
                {
                    _PlayersListBase = value;
                    this.NotifyPropertyChanged("PlayersListBase");
                }
            }
        }

        public List<Team> TeamsList
        {
            get { return _TeamsList; }
            set
            {
                if (value != _TeamsList)
                {
                    _TeamsList = value;
                    this.NotifyPropertyChanged("TeamsList");
                }
            }
        }

        public GameStatus Status
        {
            get { return _Status; }
            set
            {
                if (value != _Status)
                {
                    _Status = value;
                    this.NotifyPropertyChanged("Status");
                }
            }
        }

        public static ShooterGame CurrentInstance
        {
            get { return _CurrentInstance; }
            set
            {
                // The property is static, so the setter raises no change notification.
                if (value != _CurrentInstance)
                {
                    _CurrentInstance = value;                   
                }
            }
        }
        public GameField Field
        {
            get { return _GameField; }
            set
            {
                _GameField = value;                   
            }
        }


    }
}
