/*
 * Lets a locally owned cell group absorb one of its own cells, or another cell, when two cells
 * overlap deeply enough. In Awake only the owning client keeps the component enabled. It
 * subscribes to the group's CellAdded event and, for each added cell, to that cell's sensor
 * trigger-stay event, so overlap reports from every member flow into one handler. That handler
 * rate-limits merges with a shared timestamp and checks overlap depth. It then decides by group
 * membership and embargo state, or by an area ratio for outside cells, before growing the sender
 * and killing the other cell.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.CellComponents
{
    class CellMerger : Photon.MonoBehaviour
    {
        public float MergeCooldown = 0.03f;
        private CellGroup _cellGroup;
        private CellMergeEmbargoManager _cellMergeEmbargoManager;
        private float _lastMerge;

        public void Awake()
        {
            // Remote copies are disabled, so merge decisions run only on the owner's client.
            if (!photonView.isMine)
            {
                enabled = false;
            }
            else
            {
                _cellMergeEmbargoManager = GetComponent<CellMergeEmbargoManager>();
                _cellGroup = GetComponent<CellGroup>();
                _cellGroup.CellAdded += CellGroupOnCellAdded;
            }
        }

        private void CellGroupOnCellAdded(object sender, CircleEventArgs circleEventArgs)
        {
            circleEventArgs.Cell.CellSensor.OnCircleTriggerStay += OnCellTriggerStay;
        }

        private void OnCellTriggerStay(object sender, CellSensorEventArgs cellSensorEventArgs)
        {
            // The cooldown timestamp is shared by every cell in the group, so at most one merge
            // happens per MergeCooldown window (0.03 s by default), however many overlaps are
            // reported.
            if (Time.time - _lastMerge >= MergeCooldown)
            {
                if (cellSensorEventArgs.CollidingWith.CompareTag("Cell"))
                {
                    Cell collidingCircle = cellSensorEventArgs.CollidingWith.GetComponent<Cell>();

                    // Merge only when the centers are close: their distance must be at most the
                    // sender's radius minus a tenth of the other cell's diameter. For example,
                    // with a sender diameter of 4 and another of 2, the centers must be within 2 -
                    // 0.2 = 1.8.
                    if (Vector3.Distance(cellSensorEventArgs.SenderCircle.transform.position, collidingCircle.transform.position) <=
                        cellSensorEventArgs.SenderCircle.CircleCollider2D.bounds.size.x / 2 - collidingCircle.CircleCollider2D.bounds.size.x * 0.1f)
                    {
                        float remainingEmbargo = 0f;
                        bool canMerge = false;

                        // An own cell merges when the colliding cell has no embargo. If only the
                        // sender is free, the merge still happens, but the colliding cell's
                        // remaining embargo is carried over to the sender below.
                        if (_cellGroup.Cells.Contains(collidingCircle))
                        {
                            if (_cellMergeEmbargoManager.CanMergeCircle(collidingCircle))
                            {
                                canMerge = true;
                            }
                            else if (_cellMergeEmbargoManager.CanMergeCircle(cellSensorEventArgs.SenderCircle))
                            {		
								canMerge = true;
								remainingEmbargo = _cellMergeEmbargoManager.GetRemainingEmbargoDuration(collidingCircle);
                            }
                        }
						else if(cellSensorEventArgs.SenderCircle.Area >= collidingCircle.Area * 1.2f)
						{
							canMerge = true;
						}

                        if (canMerge)
                        {
                            cellSensorEventArgs.SenderCircle.SetArea(cellSensorEventArgs.SenderCircle.Area + collidingCircle.Area);
                            if (remainingEmbargo > 0)
                            {
                                _cellMergeEmbargoManager.AddMergeEmbargo(cellSensorEventArgs.SenderCircle, remainingEmbargo);
                            }

                            // Unsubscribing before the kill stops the dying cell from feeding more
                            // overlap events into this handler.
                            collidingCircle.CellSensor.OnCircleTriggerStay -= OnCellTriggerStay;
                            collidingCircle.SendKill();
                            _lastMerge = Time.time;
                        }
                    }
                }
            }	
        }
    }
}
