/*
 * Shifts a weekly score history so that its newest slot matches the week of alignTo. It pads or
 * drops slots by the week count that Helper.NumberOfWeeks returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Common;
using Assets.Scripts.Data;

namespace Assets.Scripts.General
{
    public static class ScoreRecordDateAligner
    {
        public static ScoreRecord AlignScoreRecord(ScoreRecord scoreRecord, DateTime alignTo, DayOfWeek firstDayOfWeek)
        {
            int weekDifference = Helper.NumberOfWeeks(scoreRecord.Reference, alignTo, firstDayOfWeek);

            List<int> scores = new List<int>(scoreRecord.OldScores);
            // Index 0 holds the current high score, and the older scores follow it.
            scores.Insert(0, scoreRecord.HighScore);

            int[] scoreArray = scores.ToArray();

            // A non-negative difference prepends that many zero weeks; for example, [50,40,30]
            // with 2 becomes [0,0,50,40,30], giving high score 0 and old scores [0,50,40,30].
            if (weekDifference >= 0)
            {
                int[] newScoreArray = new int[scoreArray.Length + Math.Abs(weekDifference)];

                Array.Copy(scoreArray, 0, newScoreArray, weekDifference, scoreArray.Length);

                return new ScoreRecord(alignTo, newScoreArray[0], newScoreArray.Skip(1).ToList());
            }

            // A negative difference drops the newest weeks; for example, [50,40,30] with -1
            // becomes [40,30], and when every week is dropped a record of zeros is returned.
            if (scoreArray.Length - Math.Abs(weekDifference) > 0)
            {
                int[] newScoreArray = new int[scoreArray.Length - Math.Abs(weekDifference)];

                Array.Copy(scoreArray, Math.Abs(weekDifference), newScoreArray, 0, scoreArray.Length - Math.Abs(weekDifference));

                if (newScoreArray.Length > 1)
                {
                    return new ScoreRecord(alignTo, newScoreArray[0], newScoreArray.Skip(1).ToList());
                }

                return new ScoreRecord(alignTo, newScoreArray[0], new List<int>());
            }

            return new ScoreRecord(alignTo, 0, new List<int>());
        }
    }
}
