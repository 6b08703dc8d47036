/*
 * Ranks follow a quadratic XP curve: rank n starts at 20 * n * (n + 1) XP. GetRankFromXP inverts
 * this with the quadratic formula and truncates the result. For example, 100 XP gives (−20 +
 * √8400) / 40 ≈ 1.79, which is rank index 1, titled "Level 2", starting at 40 XP with a width of
 * 80 up to 120.
 */
using System;
using System.Globalization;

namespace Assets.Scripts.General
{
    /// <summary>
    /// Index is zero-based while the title's number is one-based; XPWidth is the span to the next
    /// rank's start.
    /// </summary>
    public class Rank
    {
        public Rank(string title, int index, int startXP, int xpWidth)
        {
            this.Title = title;
            this.Index = index;
            this.StartXP = startXP;
            this.XPWidth = xpWidth;
        }

        public string Title { get; private set; }

        public int Index { get; private set; }

        public int StartXP { get; private set; }

        public int XPWidth { get; private set; }
    }

    public static class RankCalculator
    {
        private static readonly int multiplier = 20;

        /// <summary>
        /// Numerical approximation for 20 * x * (1 + x) = z
        /// </summary>
        public static Rank GetRankFromXP(int XP)
        {
            // x = -multiplier + sqrt(multiplier^2 - 4 * multiplier * -z) / (2 * multiplier)
            int rankIndex = (int)((-multiplier + Math.Sqrt(Math.Pow(multiplier, 2) - 4 * multiplier * -XP)) / (2 * multiplier));
            // At an exact boundary the root is exact: 40 XP gives (−20 + 60) / 40 = 1.
            return GetRank(rankIndex);
        }

        public static Rank GetRank(int rankIndex)
        {
            int startXP = GetRankStartXP(rankIndex);
            return new Rank("Level " + (rankIndex + 1).ToString(CultureInfo.InvariantCulture), rankIndex, startXP, GetRankStartXP(rankIndex + 1) - startXP);
        }

        public static int GetRankStartXP(int rankIndex)
        {
            return multiplier * rankIndex * (1 + rankIndex);
        }
    }
}
