/*
 * Holds one game's outcome: the score against the old high score, XP gained and total, an optional
 * medal and the rank before and after. MedalType names the three medal tiers.
 */
namespace Assets.Scripts.General
{
    public class GameResult
    {
        public GameResult()
        {
        }

        public int OldHighScore { get; set; }

        public int Score { get; set; }

        public bool IsHighScore { get; set; }

        public bool IsAllTimeHighScore { get; set; }

        public int XPIncrease { get; set; }

        public int TotalXP { get; set; }

        /// <summary>
        /// Null when the game earned no medal.
        /// </summary>
        public MedalType? Medal { get; set; }

        public Rank OldRank { get; set; }

        public Rank NewRank { get; set; }
    }

    public enum MedalType
    {
        Gold,
        Silver,
        Bronze
    }
}
