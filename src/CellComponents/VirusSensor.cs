/*
 * Splits a locally owned cell when it touches a virus. Trigger enter and stay both go to one
 * handler, which finds the cell's group. It takes a push direction from the virus's velocity, or
 * from the cell's own velocity if the virus is nearly still. It then splits repeatedly with
 * MinCellSplitArea and finally halves the cell, sending each split within 90 degrees either side
 * of that direction, as long as the group stays under 25 cells.
 */
using System;
using System.Linq;
using Assets.Scripts.Common;
using Assets.Scripts.General;
using UnityEngine;

namespace Assets.Scripts.CellComponents
{
    class VirusSensor : Photon.MonoBehaviour
    {
        public Virus Virus;

        public void OnTriggerEnter2D(Collider2D other)
        {
            ProcessCollision(other);
        }

        public void OnTriggerStay2D(Collider2D other)
        {
            ProcessCollision(other);
        }

        //split cells and push them away randomly until there are 25 cells in total
        private void ProcessCollision(Collider2D other)
        {
            if (other.tag == "Cell")
            {
                var cell = other.gameObject.GetComponent<Cell>();
                if (cell.photonView.isMine)
                {
                    var cellGroup = cell.GetComponentInParent<CellGroup>();
                    if (cellGroup != null)
                    {
                        Vector2 dirCol;

                        // Below a speed of 0.1 the cell's own heading is used instead, and a cell
                        // at rest gives a zero vector here.
                        if (Virus.Rigidbody2D.velocity.magnitude >= 0.1f)
                        {
                            dirCol = Virus.Rigidbody2D.velocity.normalized;
                        }
                        else
                        {
                            dirCol = cell.Rigidbody2D.velocity.normalized;
                        }

                        // At most 10 small splits, stopping as soon as the group reaches 25 cells;
                        // a group of 20, for example, gets 5.
                        for (int i = 0; i < 10; i++)
                        {
                            if (cellGroup.Cells.Count < 25)
                            {
                                cellGroup.SplitCircle(cell, GetSemiRandomDirection(dirCol), GlobalConstants.MinCellSplitArea);
                            }
                            else
                            {
                                break;
                            }
                        }

                        // The final half split happens only if the cap still allows another cell,
                        // so a group already at 25 is left unchanged.
                        if (cellGroup.Cells.Count < 25)
                        {
                            cellGroup.SplitCircle(cell, GetSemiRandomDirection(dirCol), cell.Area / 2);
                        }
                    }
                }
            }
        }

        private Vector2 GetSemiRandomDirection(Vector2 direction)
        {
            var angle = Helper.GetDirectionVectorAngle(direction);
            // Draws a uniform angle within ±π/2 radians of the base direction.
            var randomAngle = UnityEngine.Random.Range(angle - (float) Math.PI/2, angle + (float) Math.PI/2);

            return Helper.GetDirectionVector(randomAngle);
        }
    }
}
