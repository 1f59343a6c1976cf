namespace Server.Game
{
    /// <summary>
    /// The stages of a round, in the order the server goes through them.
    /// </summary>
    public enum GameStatus
    {
        Loading,
        WAITING,
        IDENTIFYING,
        GAMEPLAY,
        TOREPLAYE
    }
}
