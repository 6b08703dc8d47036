/*
 * Owns the pool of arena pellets. On Start, the master client of an online game spawns PelletCount
 * scene pellets at random positions. Each pellet adds itself through AddPellet when instantiated,
 * which parents it here so that consumption messages bubble up. Consumed pellets are moved rather
 * than destroyed, and when a player connects the master re-sends every pellet position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Components;
using Assets.Scripts.General;
using UnityEngine;

namespace Assets.Scripts.CellComponents
{
    class PelletManager : Photon.MonoBehaviour
    {
        public Arena Arena;
        public int PelletCount = 100;

        public List<Pellet> Pellets { get; private set; }

        public void Start()
        {
            // The list must exist before pellets call AddPellet; the capacity is only a size hint.
            Pellets = new List<Pellet>(PelletCount);

            if (!PhotonNetwork.offlineMode && PhotonNetwork.isMasterClient)
            {
                for (int i = 0; i < PelletCount; i++)
                {
                    PhotonNetwork.InstantiateSceneObject("Pellet", GetNewPelletPos(), Quaternion.identity, 0, null);
                }
            }
        }

        public void OnPhotonPlayerConnected()
        {
            if (!PhotonNetwork.offlineMode && PhotonNetwork.isMasterClient)
            {
                foreach (Pellet pellet in Pellets)
                {
                    // Re-sends each pellet's current position by RPC so a newly joined client's
                    // copies line up with the master's.
                    pellet.SetPosition(pellet.transform.position);
                }
            }
        }

        public void AddPellet(Pellet pellet)
        {
            // Duplicates are ignored, so repeated registration doesn't add a pellet twice.
            if (!Pellets.Contains(pellet))
            {
                pellet.transform.SetParent(transform);
                Pellets.Add(pellet);
            }
        }

        private void OnPelletConsumed(Pellet pellet)
        {
            // Runs on whichever client ate the pellet; the RPC then moves it for every client.
            pellet.SetPosition(GetNewPelletPos());
        }

        private Vector3 GetNewPelletPos()
        {
            // Keeps one unit inside each arena edge, so xMin 0 and xMax 100 give x in the range 1
            // to 99.
            return new Vector3(UnityEngine.Random.Range(Arena.Area.xMin + 1, Arena.Area.xMax - 1), UnityEngine.Random.Range(Arena.Area.yMin + 1, Arena.Area.yMax - 1), 0);
        }
    }
}
