/*
 * Runs a networked play session: it spawns the local player's CellGroup and tracks the largest
 * area it reaches. On destruction, that peak area becomes a score through PlayerManager.AddScore,
 * and the respawn canvas replaces the gameplay and joystick canvases. Respawning swaps them back
 * and spawns a fresh player with the same handlers. The back button, or a minute without mouse
 * input, disconnects from Photon.
 */
using Assets.Scripts.CellComponents;
using Assets.Scripts.Common;
using Assets.Scripts.Components;
using Assets.Scripts.General;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.ScreenManager
{
    // ReSharper disable once CheckNamespace
    internal class GameManager : Photon.MonoBehaviour
    {
        public RespawnCanvasManager RespawnCanvasManager;
        public RectTransform GameplayCanvas;
        public RectTransform JoystickCanvas;
        public Button BackButton;
        public GridOverlay Grid;
        public Arena Arena;

        private PlayerSpawner _playerSpawner;
        private CellGroup _localPlayer;
        private float _maxPlayerArea;
        private float _inactivity;

        public void Awake()
        {
            _playerSpawner = GetComponent<PlayerSpawner>();
            RespawnCanvasManager.RespawnActivated += RespawnCanvasManagerOnRespawnActivated;

            BackButton.onClick.AddListener(PhotonNetwork.Disconnect);
        }

        private void Start()
        {
            // Without a Photon connection no player is spawned and the main menu is loaded
            // instead, but the grid is still sized below.
            if (!PhotonNetwork.connected)
            {
                Application.LoadLevel("MainMenu");
            }
            else
            {
                _localPlayer = _playerSpawner.CreateLocalPlayer();
                _localPlayer.Destroyed += LocalPlayerOnDestroyed;
                _localPlayer.AreaChanged += LocalPlayerOnAreaChanged;

                RespawnCanvasManager.gameObject.SetActive(false);
                GameplayCanvas.gameObject.SetActive(true);
                JoystickCanvas.gameObject.SetActive(true);
            }

            Grid.gridSizeX = (int)Arena.Size.x;
            Grid.gridSizeY = (int)Arena.Size.y;

            // Negating half the size centres the grid on the origin, so an arena of 40 by 30
            // starts at -20, -15.
            Grid.startX = Grid.gridSizeX / -2f;
            Grid.startY = Grid.gridSizeY / -2f;
        }

        private void LocalPlayerOnAreaChanged(object sender, System.EventArgs eventArgs)
        {
            // This keeps the peak rather than the current area, so shrinking before death does not
            // lower the score.
            _maxPlayerArea = Mathf.Max(_maxPlayerArea, _localPlayer.GetTotalArea());
        }

        private void LocalPlayerOnDestroyed(object sender, System.EventArgs eventArgs)
        {
            // The handlers are removed before the next spawn replaces _localPlayer, so the
            // destroyed group stops reporting to this manager.
            _localPlayer.Destroyed -= LocalPlayerOnDestroyed;
            _localPlayer.AreaChanged -= LocalPlayerOnAreaChanged;

            // The float peak is truncated, so 12.7 scores 12, and it is reset afterwards so that
            // the next life starts from zero.
            GameResult result = PlayerManager.Instance.AddScore((int)_maxPlayerArea, null);

            GameResultDeposit.result = result;

            _maxPlayerArea = 0;

            RespawnCanvasManager.gameObject.SetActive(true);
            GameplayCanvas.gameObject.SetActive(false);
            JoystickCanvas.gameObject.SetActive(false);
        }

        private void RespawnCanvasManagerOnRespawnActivated(object sender, System.EventArgs eventArgs)
        {
            RespawnCanvasManager.gameObject.SetActive(false);
            GameplayCanvas.gameObject.SetActive(true);
            JoystickCanvas.gameObject.SetActive(true);
            _maxPlayerArea = 0;

            _localPlayer = _playerSpawner.CreateLocalPlayer();
            _localPlayer.Destroyed += LocalPlayerOnDestroyed;
            _localPlayer.AreaChanged += LocalPlayerOnAreaChanged;
        }

        public void Update()
        {
            if (Input.GetMouseButton(0))
            {
                _inactivity = 0;
            }
            else
            {
                _inactivity += Time.deltaTime;
            }

            // This counts seconds without the left mouse button held, and past 60 the disconnect
            // call repeats every frame until input resets the counter.
            if (_inactivity > 60)
            {
                PhotonNetwork.Disconnect();
            }
        }
    }
}
