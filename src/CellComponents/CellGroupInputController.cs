/*
 * On the owning client, reads the on-screen joystick every physics step and pushes each cell of
 * the group that way, also setting its facing direction, and wires the Split and Eject buttons to
 * the group. It remembers the last non-zero direction for splitting and ejecting, and reports
 * whether the joystick is deflected, which CellGroupGravity uses to pause its pull.
 */
using Assets.Scripts.Common;
using Assets.Scripts.Components;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.CellComponents
{
    class CellGroupInputController : Photon.MonoBehaviour
    {
        private JoystickManager _joystickManager;
        private CellGroup _cellGroup;
        private Bounds _bounds;
        private Button _splitButton;
        private Button _ejectButton;
        
        public void Awake()
        {
            if (!photonView.isMine)
            {
                enabled = false;
                return;
            }

            _cellGroup = GetComponent<CellGroup>();
            _joystickManager = FindObjectOfType<JoystickManager>();
            
            // Both buttons are found by scene object name, so they must exist when the owner's
            // group wakes.
            _splitButton = GameObject.Find("SplitButton").GetComponent<Button>();
            _ejectButton = GameObject.Find("EjectButton").GetComponent<Button>();

            _splitButton.onClick.AddListener(OnSplitRequested);
            _ejectButton.onClick.AddListener(OnEjectMassRequested);
        }

        private void OnEjectMassRequested()
        {
            _cellGroup.EjectMass();
        }

        private void OnSplitRequested()
        {
            // No split once the group is at MaxCircles, or before any joystick input has set a
            // direction.
            if (_cellGroup.Cells.Count >= _cellGroup.MaxCircles || LastNonZeroDirecton == Vector2.zero)
                return;

            _cellGroup.Split(LastNonZeroDirecton);
        }

        public void FixedUpdate()
        {
            if (_cellGroup.Cells.Count == 0)
                return;

            _bounds = new Bounds();
            foreach (var circle in _cellGroup.Cells)
            {
                _bounds = Helper.BoundsUnion(_bounds, circle.CircleCollider2D.bounds);
            }

            var direction = _joystickManager.JoystickPosition.normalized;
            if (direction != Vector2.zero)
            {
                LastNonZeroDirecton = direction;
                
                foreach (var cell in _cellGroup.Cells)
                {
                    var speed = cell.GetSpeed();
                    // Speed times mass times drag: speed 7, mass 1 and drag 2 give a force of 14.
                    var force = speed * cell.Rigidbody2D.mass * cell.Rigidbody2D.drag;
                    cell.Rigidbody2D.AddForce(force * direction);
                    cell.SetDirection(direction);
                }
            }
        }

        /// <summary>
        /// Stays zero until the joystick is first moved.
        /// </summary>
        public Vector2 LastNonZeroDirecton { get; private set; }

        public bool IsRecievingInput
        {
            get { return _joystickManager.JoystickPosition != Vector2.zero; }
        }
    }
}
