/*
 * Handles a networked virus that sizes itself from the virus area and is launched after being fed
 * enough pellets. Awake turns GlobalConstants.VirusArea into a mass and diameter, then rescales
 * the transform so the collider's width matches that diameter. Pellet hits update the ingested
 * count and last direction on all clients by RPC. On the master client, once the count reaches 5
 * it resets and the virus is launched along the last direction.
 */
using System.Linq;
using Assets.Scripts.General;
using UnityEngine;

namespace Assets.Scripts.CellComponents
{
    class Virus : Photon.MonoBehaviour
    {
        public Rigidbody2D Rigidbody2D;
        public CircleCollider2D CircleCollider2D;
        public PhotonTransformView PhotonTransformView;

        public int IngestedCellPellets { get; private set; }
        public Vector2 LastPelletDirection { get; private set; }

        public void Awake()
        {
            float mass;
            float diameter;

            GameHelper.GetCellProperties(GlobalConstants.VirusArea, out mass, out diameter);

            Rigidbody2D.mass = mass;

            // Scale is multiplied by the target diameter over the current collider size: a
            // collider 2 wide at scale 1 with a diameter of 3 becomes scale 1.5.
            transform.localScale = new Vector3(diameter / CircleCollider2D.bounds.size.x * transform.localScale.x,
                diameter / CircleCollider2D.bounds.size.y * transform.localScale.y, transform.localScale.z);
        }

        public void Update()
        {
            // Only the master applies the launch. The reset to zero is not sent out, so other
            // clients keep their count until the next RPC.
            if (PhotonNetwork.isMasterClient && IngestedCellPellets >= 5)
            {
                IngestedCellPellets = 0;
                // The speed is 25 along the direction the pellet sent, which CellPellet
                // normalizes.
                Rigidbody2D.velocity = LastPelletDirection * 25f;
            }
        }

        public void FixedUpdate()
        {
            PhotonTransformView.SetSynchronizedValues(Rigidbody2D.velocity, 0);
        }

        #region Networking

        public void SendIngestedPellets(int ingestedPellets, Vector2 lastHitDirection)
        {
            // Sends an absolute count rather than an increment, so if two hits race, the last
            // write wins.
            photonView.RPC("SyncIngestedPellets", PhotonTargets.All, ingestedPellets, lastHitDirection);
        }

        [RPC]
        private void SyncIngestedPellets(int ingestedPellets, Vector2 lastHitDirection)
        {
            IngestedCellPellets = ingestedPellets;
            LastPelletDirection = lastHitDirection;
        }

        private void OnPhotonInstantiate(PhotonMessageInfo info)
        {
            var virusManager = FindObjectOfType<VirusManager>();
            // Registers with the manager, which parents and lists it.
            virusManager.AddVirus(this);
        }

        #endregion
    }
}
