/*
 * On the owning client only, each frame centres the main camera on the combined bounds of the
 * group's cells and sets its orthographic size to the larger half extent plus a margin of 10.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.CellComponents
{
    class CellGroupCamera : Photon.MonoBehaviour
    {
        private CellGroup _cellGroup;

        public void Awake()
        {
            if (!photonView.isMine)
            {
                enabled = false;
                return;
            }

            _cellGroup = GetComponent<CellGroup>();
        }

        public void Update()
        {
            var bounds = _cellGroup.GetCombinedBounds();
            Camera.main.transform.position = new Vector3(bounds.center.x, bounds.center.y, Camera.main.transform.position.z);
            // Bounds of 40 by 20 give max(20 + 10, 10 + 10) = 30.
            Camera.main.orthographicSize = Math.Max(bounds.size.x / 2 + 10, bounds.size.y / 2 + 10);
        }
    }
}
