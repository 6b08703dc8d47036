/*
 * Keeps a player's saved progress: name, the current week's high score with the time it refers to,
 * the five previous scores, an all-time best, XP and medal counts. Each XP or medal award raises
 * both the total and a matching Cache counter. Before a score is compared, UpdateReferenceTime
 * checks whether a Monday-based week boundary has passed. If so, it hands a ScoreRecord snapshot
 * to ScoreRecordDateAligner and keeps the aligned high score, history and reference.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Common;
using Assets.Scripts.General;

namespace Assets.Scripts.Data
{
    public class PlayerData : PlayerDataBase
    {
        public PlayerData()
        {
            // A new profile refers to its creation moment in UTC, so the first week rollover is
            // measured from there.
            this.ScoreReference = DateTime.UtcNow;
            this.OldScores = new List<int>();
        }

        public string Name { get; set; }

        public DateTime ScoreReference { get; set; }

        public int HighScore { get; set; }

        public int AllTimeHighScore { get; set; }

        public List<int> OldScores { get; set; }

        public int XP { get; set; }

        public int GoldMedals { get; set; }

        public int SilverMedals { get; set; }

        public int BronzeMedals { get; set; }

        public int XPCache { get; set; }

        public int GoldMedalCache { get; set; }

        public int SilverMedalCache { get; set; }

        public int BronzeMedalCache { get; set; }

        public void AddXP(int XP)
        {
            this.XP += XP;
            this.XPCache += XP;
        }

        public void RegisterHighScore(int score)
        {
            // Rolling over first means the score is compared with the high score as aligned for
            // the current week.
            this.UpdateReferenceTime();

            // An equal score passes this check and rewrites the same value.
            if (score < this.HighScore)
            {
                return;
            }

            this.HighScore = score;

            if (this.HighScore > this.AllTimeHighScore)
            {
                this.AllTimeHighScore = this.HighScore;
            }
        }

        public void AddMedal(MedalType medalType)
        {
            switch (medalType)
            {
                case MedalType.Gold:
                    this.GoldMedals += 1;
                    this.GoldMedalCache += 1;
                    break;
                case MedalType.Silver:
                    this.SilverMedals += 1;
                    this.SilverMedalCache += 1;
                    break;
                case MedalType.Bronze:
                    this.BronzeMedals += 1;
                    this.BronzeMedalCache += 1;
                    break;
                default:
                    // Reached only for values outside the three defined medals, such as an integer
                    // cast to MedalType.
                    throw new ArgumentOutOfRangeException("medalType");
            }
        }

        public void UpdateReferenceTime()
        {
            DateTime now = DateTime.UtcNow;

            int weekDifference = this.ScoreReference.NumberOfWeeks(now, DayOfWeek.Monday);
            if (weekDifference == 0)
            {
                return;
            }

            // The history is copied into a new list, so the aligner works on its own list rather
            // than the profile's.
            ScoreRecord initialScoreRecord = new ScoreRecord
                                             {
                                                 HighScore = this.HighScore,
                                                 Reference = this.ScoreReference,
                                                 OldScores = new List<int>(this.OldScores)
                                             };
            ScoreRecord finalScoreRecord = ScoreRecordDateAligner.AlignScoreRecord(initialScoreRecord, now, DayOfWeek.Monday);
            // Trims or pads the history to exactly five entries: three entries gain two zeros, and
            // seven lose their last two.
            while (finalScoreRecord.OldScores.Count < 5)
            {
                finalScoreRecord.OldScores.Add(0);
            }
            while (finalScoreRecord.OldScores.Count > 5)
            {
                finalScoreRecord.OldScores.RemoveAt(finalScoreRecord.OldScores.Count - 1);
            }

            this.HighScore = finalScoreRecord.HighScore;
            this.OldScores = finalScoreRecord.OldScores;
            this.ScoreReference = finalScoreRecord.Reference;
        }
    }

    /// <summary>
    /// Snapshot of a reference time, a high score and old scores; the three-argument constructor
    /// stores the given list itself, not a copy.
    /// </summary>
    public class ScoreRecord
    {
        public ScoreRecord()
        {
        }

        public ScoreRecord(DateTime reference, int highScore, List<int> oldScores)
        {
            this.Reference = reference;
            this.HighScore = highScore;
            this.OldScores = oldScores;
        }

        public DateTime Reference { get; set; }

        public int HighScore { get; set; }

        public List<int> OldScores { get; set; }
    }
}
