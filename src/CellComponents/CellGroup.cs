/*
 * Holds one player's set of cells: it keeps them in Cells, gives them the group's name and colour,
 * and relays their area and destruction events. Split and EjectMass take area from member cells,
 * either spawning new network cells pushed by an impulse or asking the master client to create a
 * pellet scene object. On the owning client, removing the last cell kills the group on every
 * client. The group's serialize callback forwards to each active cell and its transform view, so
 * cell state travels inside the group's stream.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Assets.Scripts.Common;
using Assets.Scripts.Components;
using Assets.Scripts.General;
using UnityEngine;

namespace Assets.Scripts.CellComponents
{
    class CellGroup : Photon.MonoBehaviour
    {
        public event EventHandler<CircleEventArgs> CellAdded;
        public event EventHandler<CircleEventArgs> CellRemoved;
        public event EventHandler Destroyed;

        public event EventHandler AreaChanged;

        public int MaxCircles = 15;
        public string Name { get; set; }

        public List<Cell> Cells { get; private set; }

        private CellMergeEmbargoManager _cellMergeEmbargoManager;
        private CellGroupInputController _cellGroupInputController;

        private Color _color;

        public void Awake()
        {
            _cellMergeEmbargoManager = GetComponent<CellMergeEmbargoManager>();
            _cellGroupInputController = GetComponent<CellGroupInputController>();

            Cells = new List<Cell>(MaxCircles + 5);
            // Falls back to "Someone" when the owner has no name.
            Name = string.IsNullOrEmpty(photonView.owner.name) ? "Someone" : photonView.owner.name;

            if (photonView.isMine)
            {
                // Only the owner watches for an empty group; offline it kills directly, online it
                // sends the RPC to all, and when disconnected it does nothing.
                CellRemoved += (sender, args) =>
                {
                    if (Cells.Count == 0)
                    {
                        if (PhotonNetwork.offlineMode)
                        {
                            Kill();
                        }
                        else if (PhotonNetwork.connected)
                        {
                            photonView.RPC("Kill", PhotonTargets.All);
                        }
                    }
                };
            }
        }

        [RPC]
        private void Kill()
        {
            // Destroyed is raised before the object is hidden, on each client that runs Kill.
            if (Destroyed != null)
                Destroyed(this, EventArgs.Empty);

            gameObject.SetActive(false);

            if (photonView.isMine)
            {
                PhotonNetwork.Destroy(gameObject);
            }
        }

        [RPC]
        private void EjectCellPellet(Vector3 position, string color, Vector2 forceDirection)
        {
            // Only the master client creates scene objects; the pellet gets the colour string and
            // force direction as instantiation data.
            if (PhotonNetwork.isMasterClient)
            {
                PhotonNetwork.InstantiateSceneObject("CellPellet", position, Quaternion.identity, 0, new object[] {color, forceDirection});
            }
        }

        public void Split(Vector2 splitDirection)
        {
            splitDirection.Normalize();
            // Cells is copied because SplitCircle spawns cells that AddCircle appends to Cells,
            // and changing the list inside its own foreach would throw.
            var circles = new List<Cell>(Cells);

            foreach (var circle in circles)
            {
                // Each cell gives half its area: a cell of area 100 stays at 50 and spawns a 50,
                // unless the remainder falls below MinCellSplitArea.
                SplitCircle(circle, splitDirection, circle.Area / 2);
            }
        }

        public void EjectMass()
        {
            float mass, diameter;
            // Only the pellet's diameter is used, to place it inside the cell's edge.
            GameHelper.GetCellProperties(GlobalConstants.CellPelletMass, out mass, out diameter);

            foreach (var cell in Cells)
            {
                // Cells that would drop below the minimum area are skipped instead of clamped.
                if (cell.Area - GlobalConstants.CellPelletMass < GlobalConstants.MinCellArea)
                {
                    continue;
                }

                cell.SetArea(cell.Area - GlobalConstants.CellPelletMass);

                var direction = _cellGroupInputController.LastNonZeroDirecton.normalized;
                // The pellet starts from the cell centre along the last direction, offset by the
                // cell radius minus 1.05 pellet radii, with the offset clamped at zero; the colour
                // goes as an invariant-culture "r g b" string.
                photonView.RPC("EjectCellPellet", PhotonTargets.MasterClient, cell.transform.position + new Vector3(direction.x, direction.y, 0) * Mathf.Max(0, cell.CircleCollider2D.bounds.size.x / 2f - diameter / 2f * 1.05f), string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", _color.r, _color.g, _color.b), _cellGroupInputController.LastNonZeroDirecton);
            }
        }

        public bool SplitCircle(Cell cell, Vector2 splitDirection, float splitMass)
        {
            // Checked before any change, so a refused split leaves the cell untouched and returns
            // false.
            if (cell.Area - splitMass < GlobalConstants.MinCellSplitArea)
            {
                return false;
            }

            splitDirection.Normalize();

            cell.SetArea(cell.Area - splitMass);

            // The parent cell is embargoed here; SpawnCircle embargoes the new cell.
            _cellMergeEmbargoManager.AddMergeEmbargo(cell);

            var newCircle = SpawnCircle(splitMass, cell.transform.position);
            newCircle.SetSpawnerCircle(cell);

            const float spacing = 15;
            var sum = (spacing + cell.CircleCollider2D.bounds.size.x / 2 + newCircle.CircleCollider2D.bounds.size.x / 2);
            // The impulse is (15 + both radii) times the new cell's mass and drag, so heavier or
            // more damped cells get a proportionally larger push.
            var force = sum * newCircle.Rigidbody2D.mass * newCircle.Rigidbody2D.drag;
            newCircle.Rigidbody2D.AddForce(splitDirection * force, ForceMode2D.Impulse);

            return true;
        }

        public Rect GetCombinedBounds()
        {
            Bounds combined = new Bounds();
            foreach (var circle in Cells)
            {
                combined = Helper.BoundsUnion(combined, circle.CircleCollider2D.bounds);
            }

            return Helper.GetRectFromBounds(combined);
        }

        public float GetTotalArea()
        {
            return Cells.Sum(circle => circle.Area);
        }

        public Cell SpawnCircle(float size, Vector2 position)
        {
            var newCellGameObject = PhotonNetwork.Instantiate("Cell", position, Quaternion.identity, 0);
            var cell = newCellGameObject.GetComponent<Cell>();
            // SetArea runs before AddCircle subscribes to AreaChanged, so this first area change
            // is not relayed.
            cell.SetArea(size);
            AddCircle(cell);

            _cellMergeEmbargoManager.AddMergeEmbargo(cell);

            // CellAdded fires after the embargo is set; CellGroupGravity listens to it to exempt
            // new cells.
            if(CellAdded != null)
                CellAdded(this, new CircleEventArgs(cell));

            return cell;
        }

        public void AddCircle(Cell cell)
        {
            // The Contains guard keeps a repeated add from subscribing the handlers twice.
            if (!Cells.Contains(cell))
            {
                cell.transform.SetParent(transform);
                Cells.Add(cell);
                cell.Name.text = Name;
                cell.SetColor(_color);

                cell.OnDestroyed += PlayerCircleOnDestroyed;
                cell.AreaChanged += PlayerCircleOnAreaChanged;
            }
        }
        
        private void PlayerCircleOnAreaChanged(object sender, EventArgs eventArgs)
        {
            if(AreaChanged != null)
                AreaChanged(this, EventArgs.Empty);
        }

        private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
        {
            // The reading side consumes values in its own Cells order, so both sides' active cell
            // lists must line up cell for cell.
            foreach (var cell in Cells)
            {
                if (cell != null && cell.isActiveAndEnabled)
                {
                    cell.OnPhotonSerializeView(stream, info);
                    cell.PhotonTransformView.OnPhotonSerializeView(stream, info);
                }
            }
        }

        private void OnPhotonInstantiate(PhotonMessageInfo info)
        {
            // Instantiation data item 0 is the colour as space-separated r g b in invariant
            // culture, the same format EjectMass sends.
            var colorString = (string) photonView.instantiationData[0];
            var splits = colorString.Split(' ');
            _color = new Color(float.Parse(splits[0], CultureInfo.InvariantCulture), float.Parse(splits[1], CultureInfo.InvariantCulture), float.Parse(splits[2], CultureInfo.InvariantCulture));
            var cellController = FindObjectOfType<PlayerCellGroupRegistry>();
            cellController.RegisterCircleGroup(this);
        }

        private void PlayerCircleOnDestroyed(object sender, EventArgs eventArgs)
        {
            // Handlers are detached and the cell removed before CellRemoved fires, so listeners
            // see the updated Count, which the owner's empty-group check relies on.
            var cell = sender as Cell;
            if (cell == null)
                return;

            cell.OnDestroyed -= PlayerCircleOnDestroyed;
            cell.AreaChanged -= PlayerCircleOnAreaChanged;

            Cells.Remove(cell);
            
            if (CellRemoved != null)
            {
                CellRemoved(this, new CircleEventArgs(cell));
            }
        }
    }

    internal class CircleEventArgs : EventArgs
    {
        public CircleEventArgs(Cell cell)
        {
            Cell = cell;
        }

        public Cell Cell { get; private set; }
    }
}
