/*
 * Tests player progress: scoring through PlayerManager with saving to disk, the weekly score
 * record in PlayerData as it rolls from week to week, and how RankCalculator maps XP to ranks.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Data;
using Assets.Scripts.General;
using Xunit;

namespace Tests
{
    public class ProfileTests
    {
        [Fact]
        public void ScoresXPAndMedalsAreSavedAndReadBack()
        {
            Game.Start();
            // On a fresh start, 50 beats the old score of 0 both for the week and for all time.
            // Since 50 ≥ 40, it also lands on rank index 1.
            var first = PlayerManager.Instance.AddScore(50, MedalType.Gold);
            Assert.True(first.IsHighScore);
            Assert.True(first.IsAllTimeHighScore);
            Assert.Equal(0, first.OldHighScore);
            Assert.Equal(1, first.NewRank.Index);

            // No medal is given here. 30 is below 50, so neither record changes, but XP still adds
            // up: 50 + 30 = 80.
            var second = PlayerManager.Instance.AddScore(30, null);
            Assert.False(second.IsHighScore);
            Assert.False(second.IsAllTimeHighScore);
            Assert.Equal(80, second.TotalXP);

            var saved = PlayerManager.Instance.GetPlayerDataFromDisk();
            Assert.Equal(50, saved.HighScore);
            Assert.Equal(50, saved.AllTimeHighScore);
            Assert.Equal(80, saved.XP);
            Assert.Equal(1, saved.GoldMedals);
        }

        /// <summary>
        /// Seven days later, the week's 40 moves to the front of the old scores, which keep five.
        /// Fourteen days later, an empty week (0) goes in ahead of it. A reference seven days in
        /// the future moves the first old score (1) back into the high score.
        /// </summary>
        [Theory]
        [InlineData(0, 40, new[] { 1, 2, 3, 4, 5, 6 })]
        [InlineData(7, 0, new[] { 40, 1, 2, 3, 4 })]
        [InlineData(14, 0, new[] { 0, 40, 1, 2, 3 })]
        [InlineData(-7, 1, new[] { 2, 3, 4, 5, 6 })]
        public void TheWeeklyRecordRollsOnWithTheWeeks(int daysAgo, int highScore, int[] oldScores)
        {
            var data = new PlayerData
            {
                ScoreReference = DateTime.UtcNow.AddDays(-daysAgo),
                HighScore = 40,
                OldScores = new List<int> { 1, 2, 3, 4, 5, 6 }
            };
            data.UpdateReferenceTime();

            Assert.Equal(highScore, data.HighScore);
            Assert.Equal(oldScores, data.OldScores);
        }

        [Fact]
        public void AWeeklyHighScoreBelowTheAllTimeOneLeavesItStanding()
        {
            var data = new PlayerData { HighScore = 10, AllTimeHighScore = 90 };
            // 20 beats the weekly 10 but not the all-time 90, so only the weekly record changes.
            data.RegisterHighScore(20);

            Assert.Equal(20, data.HighScore);
            Assert.Equal(90, data.AllTimeHighScore);
        }

        /// <summary>
        /// Index n starts at 20·n·(n+1) XP: index 1 at 40, index 2 at 120. The width of each rank
        /// is 40·(n+1).
        /// </summary>
        [Theory]
        [InlineData(39, 0)]
        [InlineData(40, 1)]
        [InlineData(119, 1)]
        [InlineData(120, 2)]
        public void TheRankIsTheLevelReachedBy20NNPlus1XP(int xp, int index)
        {
            var rank = RankCalculator.GetRankFromXP(xp);

            Assert.Equal(index, rank.Index);
            Assert.Equal("Level " + (index + 1), rank.Title);
            Assert.Equal(40 * (index + 1), rank.XPWidth);
        }
    }
}
