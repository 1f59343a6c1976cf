using SharedCode;

namespace Server.Game
{
    /// <summary>
    /// Defines team of players
    /// </summary>
    public class Team: NotifyObject
    {
        /// <summary>
        /// Holds only an id; setting it raises no property change notification.
        /// </summary>
        private int _Id;
        public int Id
        {
            get { return _Id; }
            set {
                _Id = value;
            }
        }

    }
}
