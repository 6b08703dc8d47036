/*
 * Polls the primary mouse button each frame and raises DoubleTapDetected, with the cursor
 * position, when a press begins within DoubleTapInterval seconds of the previous release.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Components {
    class DoubleTapDetector : MonoBehaviour {
        public float DoubleTapInterval = .1f;
        public event EventHandler<TouchEventArgs> DoubleTapDetected;

        private float _lastTouch;
        private bool _isTouchDown = false;
        private bool _touchInvoked = false;

        public void Update() {
            // _isTouchDown limits the check to the first frame of each press.
            if (!_isTouchDown && Input.GetMouseButtonDown(0)) {
                // The gap runs from the last release, not the last press: release at 2.00 s and
                // press at 2.05 s gives 0.05 < 0.1, so the event fires.
                if (Time.time - _lastTouch < DoubleTapInterval) {
                    _touchInvoked = true;
                    DoubleTapDetected?.Invoke(this, new TouchEventArgs(Input.mousePosition));
                }
                _isTouchDown = true;
            } else if(_isTouchDown && !Input.GetMouseButton(0)) {
                _isTouchDown = false;
                // After a detected double tap, _lastTouch resets to 0, so a quick third tap starts
                // a new pair instead of firing again.
                if(_touchInvoked) {
                    _touchInvoked = false;
                    _lastTouch = 0;
                } else {
                    _lastTouch = Time.time;
                }
            }
        }
    }

    class TouchEventArgs : EventArgs {
        public TouchEventArgs(Vector3 position) {
            Position = position;
        }

        public Vector3 Position { get; private set; }
    }
}
