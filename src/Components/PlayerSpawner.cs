/*
 * Creates the local player's cell group over the network and places its first cell at a random
 * arena point clear of all registered groups. CreateLocalPlayer picks a palette color, sends it as
 * an "r g b" string in the instantiation data, then spawns one minimum-area cell at the position
 * GetNewSpawnPosition returns. That method reads the registry fetched in Awake from the same
 * GameObject, so Awake must run first.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.CellComponents;
using Assets.Scripts.General;
using UnityEngine;

namespace Assets.Scripts.Components
{
    internal class PlayerSpawner : Photon.MonoBehaviour
    {
        public Arena Arena;

        private PlayerCellGroupRegistry _playerCellGroupRegistry;

        public void Awake()
        {
            _playerCellGroupRegistry = GetComponent<PlayerCellGroupRegistry>();
        }

        public CellGroup CreateLocalPlayer()
        {
            // The int overload of Random.Range excludes the maximum, so the index runs from 0 to
            // Count - 1.
            Color randomColor = GlobalConstants.CellColors[Random.Range(0, GlobalConstants.CellColors.Count)];

            // Create empty player circle group
            GameObject playerCircleGroupGo = PhotonNetwork.Instantiate("CellGroup", Vector3.zero, Quaternion.identity, 0,
                new object[] { string.Format("{0} {1} {2}", randomColor.r, randomColor.g, randomColor.b) });
            CellGroup cellGroup = playerCircleGroupGo.GetComponent<CellGroup>();

            // Spawn player circle
            cellGroup.SpawnCircle(GlobalConstants.MinCellArea, this.GetNewSpawnPosition());

            return cellGroup;
        }

        /// <summary>
        /// Finds a position where a new spawned player circle should be placed
        /// </summary>
        private Vector2 GetNewSpawnPosition()
        {
            const float spawnPadding = 2.0f;

            // This is the diameter of a circle with the minimum area: sqrt(10 / π) * 2 ≈ 3.57, so
            // the padded test square is about 7.14 units on a side.
            float minSpawnDiameter = Mathf.Sqrt(GlobalConstants.MinCellArea / Mathf.PI) * 2.0f;

            List<Rect> occupiedAreas = new List<Rect>(_playerCellGroupRegistry.CellGroups.Count);
            foreach (CellGroup circleGroup in _playerCellGroupRegistry.CellGroups)
            {
                occupiedAreas.Add(circleGroup.GetCombinedBounds());
            }

            Rect spawnArea = new Rect(0, 0, minSpawnDiameter * spawnPadding, minSpawnDiameter * spawnPadding);
            spawnArea.center = this.Arena.Area.center;

            do
            {
                // Each axis keeps a margin of one full square side from the arena edges, so the
                // arena must be wider and taller than about 14.3 units for the range to be valid.
                spawnArea.center = new Vector2(
                    Random.Range(this.Arena.Area.xMin + (minSpawnDiameter * spawnPadding), this.Arena.Area.xMax - (minSpawnDiameter * spawnPadding)),
                    Random.Range(this.Arena.Area.yMin + (minSpawnDiameter * spawnPadding), this.Arena.Area.yMax - (minSpawnDiameter * spawnPadding)));
            }
            // Redraws until no group's bounds overlap the candidate square; with no groups
            // registered, the first draw is taken.
            while ((occupiedAreas.Count) > 0 && 
                (occupiedAreas.Any(occupiedArea => occupiedArea.Overlaps(spawnArea))));

            return spawnArea.center;
        }
    }
}
