/*
 * Keeps per-cell timers during which a group cell may not merge, and sets physics collisions
 * between group cells to match. A newly embargoed cell collides with other embargoed cells and
 * ignores collisions with free ones; when its timer ends it ignores collisions with every other
 * cell. Entries for cells no longer in the group are dropped. The default duration grows with the
 * cell's mass.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.CellComponents
{
    class CellMergeEmbargoManager : Photon.MonoBehaviour
    {
        private class CircleMergeEmbargo
        {
            public float RemainingTime;
            
            public CircleMergeEmbargo(Cell cell, float embargoDuration)
            {
                Cell = cell;
                RemainingTime = embargoDuration;
            }

            public Cell Cell { get; private set; }
        }

        private CellGroup _cellGroup;
        readonly List<CircleMergeEmbargo> _mergeEmbargos = new List<CircleMergeEmbargo>(20);

        public void Awake()
        {
            if (!photonView.isMine)
            {
                enabled = false;
                return;
            }

            _cellGroup = GetComponent<CellGroup>();
        }

        public bool CanMergeCircle(Cell cell)
        {
            // True when the cell has no embargo entry.
            return _mergeEmbargos.All(embargo => embargo.Cell != cell);
        }

        public float GetRemainingEmbargoDuration(Cell cell)
        {
            var embargo = _mergeEmbargos.FirstOrDefault(e => e.Cell == cell);

            if (embargo == null)
                return 0;

            return embargo.RemainingTime;
        }

        void Update()
        {
            var embargoList = new List<CircleMergeEmbargo>(_mergeEmbargos);
            foreach (var embargo in embargoList)
            {
                // Entries for cells that have left the group are removed without touching
                // collisions.
                if (!_cellGroup.Cells.Contains(embargo.Cell))
                {
                    _mergeEmbargos.Remove(embargo);
                    continue;
                }

                embargo.RemainingTime -= Time.deltaTime;
                if (embargo.RemainingTime <= 0)
                {
                    _mergeEmbargos.Remove(embargo);

                    foreach (var circle in _cellGroup.Cells)
                    {
                        if (circle != embargo.Cell)
                        {
                            Physics2D.IgnoreCollision(circle.CircleCollider2D, embargo.Cell.CircleCollider2D, true);
                        }
                    }
                }
            }
        }

        public void AddMergeEmbargo(Cell cell)
        {
            // Duration is 60 - 40 * 0.7^mass: mass 1 gives 32 seconds, mass 5 about 53.3, and
            // large masses approach 60.
            AddMergeEmbargo(cell, -40 * Mathf.Pow(0.7f, cell.Rigidbody2D.mass) + 60);
        }

        public void AddMergeEmbargo(Cell cell, float embargoLength)
        {
            var cellMergeEmbargo = _mergeEmbargos.FirstOrDefault(embargo => embargo.Cell == cell);

            if (cellMergeEmbargo == null)
            {
                _mergeEmbargos.Add(new CircleMergeEmbargo(cell, embargoLength));

                foreach (var circle in _cellGroup.Cells)
                {
                    if (circle != cell)
                    {
                        if (_mergeEmbargos.Any(embargo => embargo.Cell == circle))
                        {
                            Physics2D.IgnoreCollision(circle.CircleCollider2D, cell.CircleCollider2D, false);
                        }
                        else
                        {
                            Physics2D.IgnoreCollision(circle.CircleCollider2D, cell.CircleCollider2D, true);
                        }
                    }
                }
            }
            else
            {
                // An existing embargo only has its timer reset; collision settings stay as they
                // are.
                cellMergeEmbargo.RemainingTime = embargoLength;
            }
        }
    }
}
