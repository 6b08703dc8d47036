namespace Assets.Scripts.General
{
    /// <summary>
    /// Holds the last finished game's result for the respawn screen.
    /// </summary>
    public static class GameResultDeposit
    {
        public static GameResult result;
    }
}
