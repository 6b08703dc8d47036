/*
 * A networked circular cell whose area sets its mass and drawn size, which turns its visuals
 * toward a facing direction and shares area and visual rotation over Photon. Awake starts every
 * copy at the minimum area. SetArea, called locally, by RPC or when stream data arrives,
 * recomputes mass, tweens scale and raises AreaChanged. A cell made by a split ignores collisions
 * with the cell that spawned it until it leaves that cell's sensor or one second passes. Kill
 * hides the object on every client and the owner network-destroys it, after which OnDestroy raises
 * OnDestroyed.
 */
using System;
using Assets.Scripts.Common;
using Assets.Scripts.Components;
using Assets.Scripts.General;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.CellComponents
{
    class Cell : Photon.MonoBehaviour
    {
        #region Events

        public event EventHandler OnDestroyed;
        public event EventHandler AreaChanged;

        #endregion

        #region Properties

        public float Area { get; private set; }
        public Text Name;

        #endregion

        #region Components

        public CellSensor CellSensor;
        public PhotonTransformView PhotonTransformView;
        public Rigidbody2D Rigidbody2D;
        public CircleCollider2D CircleCollider2D;
        public SpriteRenderer Body;
        public SpriteRenderer Fins;

        #endregion

        #region Public fields

        public float VelocityTurningThreshold = 0.1f;
        public float DebugArea = GlobalConstants.MinCellArea;
        public Transform Visuals;

        #endregion
        #region Private fields
        
        private Cell _spawner;
        private Tweener _scaleTween;

        #endregion
        public Vector2 FaceDirection;
        
        #region Life cycle

        public int InitialSpeed = 10;

        public void Awake()
        {
            // Remote copies follow synchronised transforms, so their bodies are made kinematic and
            // their colliders triggers so local physics does not push them.
            if (!photonView.isMine)
            {
                Rigidbody2D.isKinematic = true;
                CircleCollider2D.isTrigger = true;
            }
            
            Area = GlobalConstants.MinCellArea;

            float mass, diameter;
            GameHelper.GetCellProperties(Area, out mass, out diameter);

            Rigidbody2D.mass = mass;
            // Scale is the wanted diameter over the collider's unscaled diameter, so the
            // world-space collider matches GameHelper's diameter; a radius of 0.5 and a diameter
            // of 3 give a scale of 3.
            float newScale = diameter / (CircleCollider2D.radius * 2);
            transform.localScale = new Vector3(newScale, newScale, 1.0f);
        }

        public void Start()
        {
            // At start the visuals snap straight to the facing angle instead of turning, and
            // FaceDirection is rebuilt from that same angle through Helper.GetDirectionVector.
            float rotation = -Mathf.Rad2Deg * Helper.GetDirectionVectorAngle(FaceDirection);
            Visuals.transform.rotation = Quaternion.Euler(0, 0, rotation);
            FaceDirection = Helper.GetDirectionVector(rotation * Mathf.Deg2Rad);
        }

        public void SetColor(Color color)
        {
            Body.color = color;
            Fins.color = color;
        }

        public void Update()
        {
            if (photonView.isMine)
            {
                float rotation = -Mathf.Rad2Deg * Helper.GetDirectionVectorAngle(FaceDirection);
                // Only the owner turns the visuals, at most 360 degrees per second; other clients
                // take the rotation from the stream.
                Visuals.transform.rotation = Quaternion.RotateTowards(Visuals.transform.rotation, Quaternion.Euler(0, 0, rotation), Time.deltaTime * 360);
            }

            // Runs on every client, since it only reads the rotation: a z angle above 180 degrees
            // mirrors the visuals horizontally.
            if (Visuals.transform.rotation.eulerAngles.z > 180)
            {
                Visuals.localScale = new Vector3(-1, 1, 1);
            }
            else
            {
                Visuals.localScale = new Vector3(1, 1, 1);
            }
        }

        public void SetDirection(Vector2 direction)
        {
            FaceDirection = direction;
        }

        public void FixedUpdate()
        {
            // Each physics step the current velocity is handed to the transform view, with zero
            // turn speed.
            PhotonTransformView.SetSynchronizedValues(Rigidbody2D.velocity, 0);
        }

        #endregion

        public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
        {
            // Writes and reads must stay in the same order, area then rotation; the read goes
            // through SetArea so remote copies also tween scale and raise AreaChanged.
            if (stream.isWriting)
            {
                stream.SendNext(Area);
                stream.SendNext(Visuals.transform.rotation);
            }
            else
            {
                SetArea((float)stream.ReceiveNext());
                Visuals.transform.rotation = (Quaternion)stream.ReceiveNext();
            }
        }

        public void SendKill()
        {
            // Offline there is no RPC channel, so Kill runs directly.
            if (PhotonNetwork.offlineMode)
            {
                Kill();
            }
            else
            {
                photonView.RPC("Kill", PhotonTargets.All);
            }
        }

        [RPC]
        private void Kill()
        {
            // Every client hides the cell at once, but only the owner may network-destroy it.
            gameObject.SetActive(false);

            if (photonView.isMine)
            {
                PhotonNetwork.Destroy(gameObject);
            }
        }

        #region OnDestroy

        public void OnDestroy()
        {
            if (OnDestroyed != null)
                OnDestroyed(this, EventArgs.Empty);
        }

        #endregion

        #region Spawner

        /// <summary>
        /// Spawner and new cell start overlapped, so collisions between them are ignored; they come
        /// back on the new cell's sensor trigger exit or after one second, whichever is first, and
        /// both paths clear _spawner so the other one does nothing.
        /// </summary>
        public void SetSpawnerCircle(Cell spawner)
        {
            _spawner = spawner;
            SetDirection(spawner.FaceDirection);
            Physics2D.IgnoreCollision(spawner.CircleCollider2D, CircleCollider2D);

            CellSensor.OnCircleTriggerExit += OnCellTriggerExit;
            Invoke("DisableIgnoreSpawner", 1f);
        }

        public float GetSpeed()
        {
            // Speed falls with mass toward 2: mass 1 gives 10 * 0.5 + 2 = 7, mass 3 gives 1.25 + 2
            // = 3.25.
            return InitialSpeed * Mathf.Pow(0.5f, Rigidbody2D.mass) + 2;
        }

        #endregion
        
        private void OnPhotonInstantiate(PhotonMessageInfo info)
        {
            // Runs on each client that instantiates the cell, registering it with the scene's
            // registry.
            var playerController = FindObjectOfType<PlayerCellGroupRegistry>();
            playerController.RegisterCircle(this);
        }

        [RPC]
        public void SetArea(float area)
        {
            // Area is clamped to the minimum, while DebugArea keeps the unclamped value passed in.
            Area = Mathf.Max(area, GlobalConstants.MinCellArea);
            DebugArea = area;
            float mass, diameter;
            GameHelper.GetCellProperties(Area, out mass, out diameter);

            Rigidbody2D.mass = mass;

            // A running scale tween is stopped so the new target replaces it rather than both
            // fighting over the scale.
            if (_scaleTween != null && _scaleTween.IsPlaying())
            {
                _scaleTween.Kill();
            }

            float newScale = diameter / (CircleCollider2D.radius * 2);
            _scaleTween = transform.DOScale(new Vector3(newScale, newScale, 1.0f), 0.2f).SetEase(Ease.InOutQuad);
            if (AreaChanged != null)
                AreaChanged(this, EventArgs.Empty);
        }

        private void DisableIgnoreSpawner()
        {
            if (_spawner != null)
            {
                Physics2D.IgnoreCollision(_spawner.CircleCollider2D, CircleCollider2D, false);
                _spawner = null;
            }
        }

        private void OnCellTriggerExit(object sender, CellSensorEventArgs args)
        {
            if (_spawner != null && args.CollidingWith == _spawner)
            {
                CellSensor.OnCircleTriggerExit -= OnCellTriggerExit;

                Physics2D.IgnoreCollision(_spawner.CircleCollider2D, CircleCollider2D, false);
                _spawner = null;
            }
        }
    }
}
