/*
 * On the owning client, shrinks the cell by one area unit every 1000 / Area seconds, so larger
 * cells leak faster, with SetArea keeping it at or above the minimum.
 */
using UnityEngine;

namespace Assets.Scripts.CellComponents
{
    class CellMassLeaker : Photon.MonoBehaviour
    {
        private Cell _cell;
        private float _elapsedTime;

        public void Awake()
        {
            if (photonView.isMine)
            {
                _cell = GetComponent<Cell>();
            }
            else
            {
                enabled = false;
            }
        }

        public void Update()
        {
            // Area 200 leaks every 5 seconds, area 500 every 2 seconds.
            var secondsPerLeak = 1000.0f / _cell.Area;

            _elapsedTime += Time.deltaTime;
            if (_elapsedTime >= secondsPerLeak)
            {
                _elapsedTime = 0;
                _cell.SetArea(_cell.Area - 1);
            }
        }
    }
}
