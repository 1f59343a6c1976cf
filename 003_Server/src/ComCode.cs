/*
 * Shared constants for player counts, network ports, health packages, position updates and
 * collision range, plus a helper that joins integer ids into one delimited string.
 */
namespace Server
{
    public static class ComCode
    {

        public const int DEFAULT_NUMBER_OF_PLAYERS = 2;
        public const int KINECT_MAX_NUMBER_OF_PLAYERS = 6;
        public const int SERVER_LISTENING_PORT = 1234;
        public const int SERVER_DISCOVERY_LISTENING_PORT = 1235;
        public const int NUMBER_OF_MOVEABLE_HEALTH_PACKAGES = 3;
        public const int UPDATE_INTERVAL_PLAYERS_POSITION = 200;//200 milliseconds
        public const float COLLISION_DISTANCE_IN_METERS = 0.4f;

        /// <summary>
        /// Puts the separator only between items, so {3, 5, 8} with ":" gives "3:5:8" and an empty
        /// array gives "".
        /// </summary>
        public static string ArrayToString(int[] objlist, string separator)
        {
            string sResult = "";
            foreach (int id in objlist)
            {
                if (sResult == "")
                    sResult += id.ToString();
                else
                    sResult = sResult + separator + id.ToString();
            }

            return sResult;
        }
    }    
}
