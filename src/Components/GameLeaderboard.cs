/*
 * Rebuilds a leaderboard of player cell groups, ranked by total area, every half second. Scores
 * are read from PlayerCellGroupRegistry, skipping null entries, and sorted in descending order.
 * The old text objects in both columns are destroyed, and new name and score texts are
 * instantiated from one prefab. When the local Photon player has an entry, the top three are
 * shown, and the local entry is appended with its real rank if it falls below them, drawn in its
 * own color.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.CellComponents;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Common;

namespace Assets.Scripts.Components {
    class GameLeaderboard : MonoBehaviour {
        public RectTransform Names;
        public RectTransform Scores;
        public Text LeaderboardTextPrefab;
        public PlayerCellGroupRegistry PlayerCellGroupRegistry;

        private class PlayerScore {
            public PlayerScore(CellGroup cellGroup, float score) {
                CellGroup = cellGroup;
                Score = score;
            }

            public CellGroup CellGroup { get; private set; }
            public float Score { get; private set; }
        }

        public void Start() {
            // The first refresh runs immediately, then every 0.5 seconds.
            InvokeRepeating(nameof(Refresh), 0, .5f);
        }

        private void Refresh() {
            var playerScores = new List<PlayerScore>(PlayerCellGroupRegistry.CellGroups.Count);
            foreach (var cellGroup in PlayerCellGroupRegistry.CellGroups) {
                if (cellGroup == null) {
                    continue;
                }

                playerScores.Add(new PlayerScore(cellGroup, cellGroup.GetTotalArea()));
            }

            playerScores = playerScores.OrderByDescending(score => score.Score).ToList();

            for (int i = 0; i < Names.childCount; i++) {
                Destroy(Names.GetChild(i).gameObject);
            }

            for (int i = 0; i < Scores.childCount; i++) {
                Destroy(Scores.GetChild(i).gameObject);
            }

            // If no group belongs to the local player, the method returns right after clearing, so
            // both columns stay empty.
            var localScore = playerScores.FirstOrDefault(score => score.CellGroup.photonView.owner.ID == PhotonNetwork.player.ID);
            if (localScore == null) {
                return;
            }

            int localScoreIndex = playerScores.IndexOf(localScore);

            var playerScoresToDisplay = new List<PlayerScore>(4);
            for (int i = 0; i < 3 && i < playerScores.Count; i++) {
                playerScoresToDisplay.Add(playerScores[i]);
            }

            // Example: with the local player at index 5, the rows shown are ranks 1, 2, 3 and 6.
            // At index 1 the entry is already in the top three and is not added twice.
            if (localScoreIndex >= 3) {
                playerScoresToDisplay.Add(localScore);
            }

            for (int i = 0; i < playerScoresToDisplay.Count; i++) {
                var name = Instantiate(LeaderboardTextPrefab);
                // The rank is looked up in the full sorted list, so an appended local row shows
                // its true position rather than 4.
                name.text = $"{playerScores.IndexOf(playerScoresToDisplay[i]) + 1}.{playerScoresToDisplay[i].CellGroup.Name}";

                var score = Instantiate(LeaderboardTextPrefab);
                score.text = Helper.FormatNumber(playerScoresToDisplay[i].Score);

                if (playerScoresToDisplay[i] == localScore) {
                    name.color = new Color(0.5019608f, 0f, 0f);
                    score.color = name.color;
                }

                // Names and scores are parented in the same order, so row i of each column
                // describes the same player.
                name.transform.SetParent(Names);
                score.transform.SetParent(Scores);
            }
        }
    }
}
