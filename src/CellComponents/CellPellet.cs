/*
 * Handles a mass pellet that flies out of a cell and is synced through Photon. On instantiation it
 * gets its color and a launch velocity along the direction in the instantiation data. It also
 * starts two timers: one ends the join embargo after 0.4 s, the other destroys the pellet after 30
 * s. The first Cell trigger it enters is recorded as the source, and that cell can't absorb the
 * pellet until the embargo ends. An owning client that touches the pellet adds the pellet mass
 * locally, hides it and asks the master client to destroy it; hitting a virus raises the virus's
 * ingested count instead.
 */
using Assets.Scripts.General;
using UnityEngine;

namespace Assets.Scripts.CellComponents
{
    class CellPellet : Photon.MonoBehaviour
    {
        public CircleCollider2D CircleCollider2D;
        public Rigidbody2D Rigidbody2D;
        public SpriteRenderer SpriteRenderer;
        public PhotonTransformView PhotonTransformView;

        public float InitialVelocity = 15f;
        private bool _canJoinSourceCell;

        private Cell _sourceCell;

        public void FixedUpdate()
        {
            // Passes the rigidbody velocity to the transform view each physics step so that remote
            // copies can extrapolate motion.
            PhotonTransformView.SetSynchronizedValues(Rigidbody2D.velocity, 0);
        }

        public void OnTriggerEnter2D(Collider2D collider)
        {
            if (collider.CompareTag("Cell"))
            {
                var cell = collider.gameObject.GetComponent<Cell>();

                // The first cell touched is stored as the source, and no mass is transferred on
                // this contact.
                if (_sourceCell == null)
                {
                    _sourceCell = cell;
                    return;
                }
                else if (cell == _sourceCell && !_canJoinSourceCell)
                {
                    return;
                }

                // Only the cell's owner applies the gain, so touching a remote cell's copy does
                // nothing here.
                if (cell.photonView.isMine)
                {
                    cell.SetArea(cell.Area + GlobalConstants.CellPelletMass);            
                    // Hidden at once so it can't be absorbed again before the master's destroy
                    // arrives.
                    gameObject.SetActive(false);

                    photonView.RPC("Kill", PhotonTargets.MasterClient);
                }
            }
            else if (collider.CompareTag("Virus"))
            {
                var virus = collider.gameObject.GetComponent<Virus>();
                // Sends the count plus one to all clients, together with the pellet's travel
                // direction, which Virus later uses as its launch direction.
                virus.SendIngestedPellets(virus.IngestedCellPellets + 1, Rigidbody2D.velocity.normalized);

                gameObject.SetActive(false);

                photonView.RPC("Kill", PhotonTargets.MasterClient);
            }
        }

        public void OnTriggerExit2D(Collider2D other)
        {
            // Any trigger exit lifts the embargo, not only one from the source cell.
            _canJoinSourceCell = true;
        }

        #region Networking
        
        [RPC]
        private void Kill()
        {
            // The Kill RPC is addressed to the master client, and this check keeps the destroy
            // call there.
            if (PhotonNetwork.isMasterClient)
            {
                PhotonNetwork.Destroy(gameObject);
            }
        }

        private void OnPhotonInstantiate(PhotonMessageInfo info)
        {
            SpriteRenderer.color = new Color(244 / 255f, 130 / 255f, 73 / 255f);
            // Index 1 of the instantiation data must hold a Vector2; it is normalized so the
            // launch speed is always InitialVelocity.
            Rigidbody2D.velocity = ((Vector2) photonView.instantiationData[1]).normalized * InitialVelocity;

            Invoke("ExpirationDestroy", 30f);
            Invoke("EndJoinEmbargo", 0.4f);
        }

        #endregion

        private void EndJoinEmbargo()
        {
            _canJoinSourceCell = true;
        }

        private void ExpirationDestroy()
        {
            // Every client runs this timer, but only the master client destroys the networked
            // object.
            if (PhotonNetwork.isMasterClient)
            {
                PhotonNetwork.Destroy(gameObject);
            }
        }
    }
}
