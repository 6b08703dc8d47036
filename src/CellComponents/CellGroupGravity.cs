/*
 * On the owning client, pulls a group's cells together while the joystick is idle. Cells free to
 * merge are pulled toward the other member with the largest mass product over squared distance;
 * cells under merge embargo are pulled toward the group's mass-weighted centre. Newly added cells
 * are exempt for two seconds through a countdown list fed by CellGroup.CellAdded.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.CellComponents
{
    class CellGroupGravity : Photon.MonoBehaviour
    {
        public float GravityMagnitude = 2.0f;

        private CellGroup _cellGroup;
        private CellMergeEmbargoManager _cellMergeEmbargoManager;
        private Vector2 _centerOfMass;
        
        private List<ExcemptionCell> _excemptionCells = new List<ExcemptionCell>(10);
        private CellGroupInputController _cellGroupInputController;

        /// <summary>
        /// Countdown entry marking a cell exempt from the pull until RemainingTime reaches zero.
        /// </summary>
        private class ExcemptionCell
        {
            public Cell Cell;
            public float RemainingTime;

            public ExcemptionCell(Cell cell, float remainingTime)
            {
                Cell = cell;
                RemainingTime = remainingTime;
            }
        }

        public void Awake()
        {
            if (!photonView.isMine)
            {
                enabled = false;
                return;
            }

            _cellGroupInputController = GetComponent<CellGroupInputController>();
            _cellGroup = GetComponent<CellGroup>();
            _cellMergeEmbargoManager = GetComponent<CellMergeEmbargoManager>();
            _cellGroup.CellAdded += CellGroupOnCellAdded;
        }

        private void CellGroupOnCellAdded(object sender, CircleEventArgs circleEventArgs)
        {
            _excemptionCells.Add(new ExcemptionCell(circleEventArgs.Cell, 2.0f));
        }

        public void Update()
        {
            // Timers tick every frame, but expired entries are only removed on frames without
            // joystick input.
            foreach (var cell in _excemptionCells)
            {
                cell.RemainingTime -= Time.deltaTime;
            }

            if (_cellGroupInputController.IsRecievingInput)
                return;

            var nonGravCircles = new List<ExcemptionCell>(_excemptionCells);
            foreach (var cell in nonGravCircles)
            {
                if (cell.RemainingTime <= 0.0f)
                {
                    _excemptionCells.Remove(cell);
                }
            }

            _centerOfMass = Vector2.zero;
            foreach (var cell in _cellGroup.Cells)
            {
                _centerOfMass += new Vector2(cell.Rigidbody2D.mass * cell.transform.position.x, cell.Rigidbody2D.mass * cell.transform.position.y);
            }
            _centerOfMass /= _cellGroup.Cells.Sum(circle => circle.Rigidbody2D.mass);

            foreach (var cell in _cellGroup.Cells)
            {
                if (_excemptionCells.Any(cell1 => cell1.Cell == cell))
                {
                    continue;
                }

                if (_cellMergeEmbargoManager.CanMergeCircle(cell))
                {
                    Cell closestCircle = null;
                    float highestMagnitude = 0;
                    foreach (var otherCircle in _cellGroup.Cells)
                    {
                        if (otherCircle == cell)
                            continue;

                        // Picks the strongest attraction, not simply the nearest cell: masses 2
                        // and 3 at distance 5 give 6 / 25 = 0.24.
                        var magnitude = cell.Rigidbody2D.mass *otherCircle.Rigidbody2D.mass / Mathf.Pow((cell.transform.position - otherCircle.transform.position).magnitude, 2);
                        if (closestCircle == null || magnitude > highestMagnitude)
                        {
                            closestCircle = otherCircle;
                            highestMagnitude = magnitude;
                        }
                    }

                    if (closestCircle != null)
                    {
                        var vector = (new Vector2(closestCircle.transform.position.x, closestCircle.transform.position.y) - new Vector2(cell.transform.position.x, cell.transform.position.y)).normalized;

                        var speed = cell.GetSpeed();
                        // Same force shape as joystick movement, times GravityMagnitude, so by
                        // default the pull is twice the joystick drive.
                        var force = speed * cell.Rigidbody2D.mass * cell.Rigidbody2D.drag * GravityMagnitude;
                        cell.Rigidbody2D.AddForce(force * vector);
                    }
                }
                else
                {
                    // An embargoed cell cannot merge yet, so it is drawn to the group's centre of
                    // mass instead of a partner.
                    var vector = (new Vector2(_centerOfMass.x, _centerOfMass.y) - new Vector2(cell.transform.position.x, cell.transform.position.y)).normalized;
                    var speed = cell.GetSpeed();
                    var force = speed * cell.Rigidbody2D.mass * cell.Rigidbody2D.drag * GravityMagnitude;
                    cell.Rigidbody2D.AddForce(force * vector);
                }
            }
        }
    }
}
