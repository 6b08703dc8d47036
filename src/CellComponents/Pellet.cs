/*
 * Handles a food pellet in the arena that owned cells eat on contact. Each networked instance
 * registers itself with the scene's PelletManager when it is instantiated. When a locally owned
 * cell touches it, the cell gains PelletValue area and the pellet notifies its parent manager,
 * which moves it to a new spot by an RPC instead of destroying it.
 */
using System.Linq;
using Assets.Scripts.General;
using UnityEngine;

namespace Assets.Scripts.CellComponents
{
    class Pellet : Photon.MonoBehaviour
    {
        public CircleCollider2D CircleCollider2D;
        public Rigidbody2D Rigidbody2D;

        private SpriteRenderer _spriteRenderer;

        public void Awake()
        {
            _spriteRenderer = GetComponent<SpriteRenderer>();
            _spriteRenderer.color = new Color(244/255f, 130/255f, 73/255f);
        }

        public void OnTriggerEnter2D(Collider2D collider)
        {
            if (collider.tag == "Cell")
            {
                var cell = collider.gameObject.GetComponent<Cell>();

                // Only the owner's client grows the cell, so each contact is applied once across
                // clients.
                if (cell.photonView.isMine)
                {
                    cell.SetArea(cell.Area + GlobalConstants.PelletValue);
                    // Reaches PelletManager.OnPelletConsumed because AddPellet parents the pellet
                    // under the manager.
                    SendMessageUpwards("OnPelletConsumed", this);
                }
            }
        }

        public void SetPosition(Vector2 newPos)
        {
            // Sent to all clients, including this one, so every copy ends up at the same position.
            photonView.RPC("SyncPelletPosition", PhotonTargets.All, newPos);
        }

        [RPC]
        private void SyncPelletPosition(Vector2 position)
        {
            // Keeps the current z so depth ordering stays unchanged.
            transform.position = new Vector3(position.x, position.y, transform.position.z);
        }
        
        private void OnPhotonInstantiate(PhotonMessageInfo info)
        {
            var pelletManager = FindObjectOfType<PelletManager>();
            pelletManager.AddPellet(this);
        }
    }
}
