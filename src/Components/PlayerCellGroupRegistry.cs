using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.CellComponents;
using UnityEngine;

namespace Assets.Scripts.Components
{
    /// <summary>
    /// Tracks the local client's cell groups and parents each one under PlayerCircleGroupParent.
    /// </summary>
    internal class PlayerCellGroupRegistry : Photon.MonoBehaviour
    {
        public Transform PlayerCircleGroupParent;

        public List<CellGroup> CellGroups { get; private set; }

        public void Awake()
        {
            CellGroups = new List<CellGroup>(10);
        }

        /// <summary>
        /// Registers a circle group for the local client
        /// </summary>
        public void RegisterCircleGroup(CellGroup cellGroup)
        {
            // A repeated registration is ignored, so the Destroyed handler is attached at most
            // once per group.
            if (!CellGroups.Contains(cellGroup))
            {
                this.CellGroups.Add(cellGroup);
                cellGroup.transform.SetParent(this.PlayerCircleGroupParent);
                cellGroup.Destroyed += this.PlayerCircleGroupOnDestroyed;
            }
        }

        /// <summary>
        /// Callback function for when a circle group is destroyed
        /// </summary>
        private void PlayerCircleGroupOnDestroyed(object sender, EventArgs eventArgs)
        {
            CellGroup cellGroup = sender as CellGroup;
            if (cellGroup != null)
            {
                // Unsubscribing here keeps the registry from holding a handler on a group it no
                // longer lists.
                cellGroup.Destroyed -= this.PlayerCircleGroupOnDestroyed;
                this.CellGroups.Remove(cellGroup);
            }
        }

        /// <summary>
        /// Registers a circle for the local client
        /// </summary>
        public bool RegisterCircle(Cell cell)
        {
            // Get main player circle group
            CellGroup cellGroup = this.CellGroups.FirstOrDefault(circleGroup => circleGroup != null && circleGroup.photonView.ownerId == cell.photonView.ownerId);
            // Returns false when no listed group has the same owner as the cell. The null check in
            // the search skips destroyed Unity objects.
            if (cellGroup == null)
            {
                return false;
            }

            cellGroup.AddCircle(cell);

            return true;
        }
    }
}
