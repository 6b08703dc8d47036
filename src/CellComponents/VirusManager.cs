/*
 * Spawns and tracks viruses. On Start, the master client in online mode instantiates VirusCount
 * viruses. Each is placed at a random point in the middle 90% of the arena, retrying to keep away
 * from viruses already in the list. Each virus adds itself through AddVirus when instantiated.
 * When a player connects, the master re-sends every virus's ingested count and direction so the
 * new client's state matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Components;
using Assets.Scripts.General;
using UnityEngine;

namespace Assets.Scripts.CellComponents
{
    class VirusManager : Photon.MonoBehaviour
    {
        public int VirusCount;
        public Arena Arena;

        public List<Virus> Viruses { get; private set; }

        public void Start()
        {
            Viruses = new List<Virus>(VirusCount);

            if (!PhotonNetwork.offlineMode && PhotonNetwork.isMasterClient)
            {
                for (int i = 0; i < VirusCount; i++)
                {
                    float mass, diameter;

                    // The diameter comes from the same virus area that Virus.Awake uses and is
                    // passed as a square size.
                    GameHelper.GetCellProperties(GlobalConstants.VirusArea, out mass, out diameter);
                    PhotonNetwork.InstantiateSceneObject("Virus", GetNewVirusPosition(new Vector2(diameter, diameter)), Quaternion.identity, 0, null);
                }
            }
        }

        public void OnPhotonPlayerConnected()
        {
            if (!PhotonNetwork.offlineMode && PhotonNetwork.isMasterClient)
            {
                foreach (Virus virus in Viruses)
                {
                    virus.SendIngestedPellets(virus.IngestedCellPellets, virus.LastPelletDirection);
                }
            }
        }

        public void AddVirus(Virus virus)
        {
            if (!Viruses.Contains(virus))
            {
                virus.transform.SetParent(transform);
                Viruses.Add(virus);
            }
        }

        private Vector2 GetNewVirusPosition(Vector2 virusSize)
        {
            var arenaArea = Arena.Area;
            // Same center at 90% of the width and height: a 100 by 100 arena gives 90 by 90,
            // leaving 5 units on each side.
            var shrinkedRect = new Rect {size = arenaArea.size * 0.9f, center = arenaArea.center};

            var finalPosition = Vector2.zero;
            bool hasPositionCollision = true;

            // Up to 10 random tries; if every one collides, the last candidate is still returned.
            for (int i = 0; i < 10 && hasPositionCollision; i++)
            {
                finalPosition = new Vector2(UnityEngine.Random.Range(shrinkedRect.xMin, shrinkedRect.xMax),
                    UnityEngine.Random.Range(shrinkedRect.yMin, shrinkedRect.yMax));
                hasPositionCollision = false;

                foreach (Virus virus in Viruses)
                {
                    var virusCenter = (Vector2)virus.CircleCollider2D.bounds.center;
                    // The minimum gap is three times the size vector's length; for a diameter of 2
                    // that is 3 × √8 ≈ 8.49 units.
                    if ((virusCenter - finalPosition).magnitude < virusSize.magnitude * 3)
                    {
                        hasPositionCollision = true;
                        break;
                    }
                }
            }

            return finalPosition;
        }
    }
}
