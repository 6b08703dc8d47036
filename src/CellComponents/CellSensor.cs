/*
 * Relays a cell's 2D trigger enter, stay and exit callbacks as C# events carrying the parent cell
 * and the other collider. This lets logic such as merging react from another object. Each event is
 * raised only when it has subscribers.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.CellComponents
{
    /// <summary>
    /// Payload that pairs the sensor's parent cell with the collider it touched; both are set once
    /// in the constructor.
    /// </summary>
    class CellSensorEventArgs : EventArgs
    {
        public Cell SenderCircle { get; private set; }
        public Collider2D CollidingWith { get; private set; }

        public CellSensorEventArgs(Cell senderCircle, Collider2D collidingWith)
        {
            SenderCircle = senderCircle;
            CollidingWith = collidingWith;
        }
    }

    class CellSensor : Photon.MonoBehaviour
    {
        public event EventHandler<CellSensorEventArgs> OnCircleTriggerStay;
        public event EventHandler<CellSensorEventArgs> OnCircleTriggerEnter;
        public event EventHandler<CellSensorEventArgs> OnCircleTriggerExit;
        /// <summary>
        /// Passed as SenderCircle in every event, so whatever is assigned here, including null,
        /// reaches handlers unchanged.
        /// </summary>
        public Cell Parent;

        public void OnTriggerEnter2D(Collider2D other)
        {
            if (OnCircleTriggerEnter != null)
            {
                OnCircleTriggerEnter(this, new CellSensorEventArgs(Parent, other));
            }
        }

        public void OnTriggerExit2D(Collider2D other)
        {
            if (OnCircleTriggerExit != null)
            {
                OnCircleTriggerExit(this, new CellSensorEventArgs(Parent, other));
            }
        }

        public void OnTriggerStay2D(Collider2D other)
        {
            if (OnCircleTriggerStay != null)
            {
                // Fires on every physics step while the overlap lasts, so handlers get repeated
                // calls for the same pair.
                OnCircleTriggerStay(this, new CellSensorEventArgs(Parent, other));
            }
        }
    }
}
