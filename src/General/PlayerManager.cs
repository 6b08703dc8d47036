/*
 * Keeps a single lazily created PlayerManager that records the player's name and game results and
 * saves the shared PlayerData after each change. AddScore records the old high score and rank,
 * updates high score, XP and medals, and saves. It then hands the GameResult to
 * GameResultProcessed subscribers and returns it to the caller.
 */
using System;
using Assets.Scripts.Common;
using Assets.Scripts.Data;
using UnityEngine;

namespace Assets.Scripts.General
{
    public class PlayerManager : PlayerManagerBase<PlayerData>
    {
        private static PlayerManager _instance;

        private PlayerManager()
        {
        }

        public event EventHandler<GameResultEventArgs> GameResultProcessed;

        public static PlayerManager Instance
        {
            // The instance is created on first access, and the private constructor leaves this as
            // the only way to get one.
            get { return _instance ?? (_instance = new PlayerManager()); }
        }

        public void SetName(string name)
        {
            PlayerData.Name = GlobalConstants.GetFormattedName(name);

            SavePlayerData();
        }

        public GameResult AddScore(int score, MedalType? medal)
        {
            PlayerData.UpdateReferenceTime();

            GameResult gameResult = new GameResult();

            // This is read before RegisterHighScore so that the result keeps the previous value.
            gameResult.OldHighScore = PlayerData.HighScore;
            gameResult.Medal = medal;

            // The comparison is strict, so a score equal to the current high score is not a new
            // high score.
            if (score > PlayerData.HighScore)
            {
                gameResult.IsAllTimeHighScore = score > PlayerData.AllTimeHighScore;

                PlayerData.RegisterHighScore(score);

                gameResult.IsHighScore = true;
            }

            // This is taken before AddXP so that OldRank and NewRank differ when the score crosses
            // a rank boundary.
            gameResult.OldRank = RankCalculator.GetRankFromXP(PlayerData.XP);

            PlayerData.AddXP(score);

            if (medal.HasValue)
            {
                PlayerData.AddMedal(medal.Value);
            }

            SavePlayerData();

            gameResult.Score = score;
            gameResult.XPIncrease = score;
            gameResult.TotalXP = PlayerData.XP;
            gameResult.NewRank = RankCalculator.GetRankFromXP(PlayerData.XP);

            if (GameResultProcessed != null)
            {
                GameResultProcessed(this, new GameResultEventArgs(gameResult));
            }

            return gameResult;
        }
    }
}
