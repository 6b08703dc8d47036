/*
 * Drives this client's Photon session. Connect starts the connection, and the Photon callbacks,
 * found by their method names, move through the lobby, a random room or a new room, then load the
 * Game scene; any disconnect outside the main menu returns to MainMenu. Instance finds or creates
 * a GameObject named MultiplayerConnector, and Start marks it DontDestroyOnLoad, so the callbacks
 * keep arriving across scene loads. The static IsHost flag makes most callbacks return at once.
 * Losing focus, pausing and quitting all disconnect.
 */
#pragma warning disable

using UnityEngine;

namespace Assets.Scripts.General
{
    /// <summary>
    ///     Makes this client join a room or create one if none are available 
    ///     using the ExitGames settings file.
    /// </summary>
    public class MultiplayerConnector : Photon.MonoBehaviour
    {
        /// <summary>
        /// When set, the next lobby join quits the application instead of joining a room.
        /// </summary>
        public static bool QuitOnLogout;

        private static MultiplayerConnector _instance;

        public static MultiplayerConnector Instance
        {
            get
            {
                if (_instance == null)
                {
                    CreateInstance();
                }
                return _instance;
            }
        }

        public static bool IsHost = false;

        public static bool IsConnected
        {
            // Offline mode counts as not connected even though the connection state may read
            // Connected.
            get { return !PhotonNetwork.offlineMode && PhotonNetwork.connectionState == ConnectionState.Connected; }
        }

        #region Methods

        private void Start()
        {
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        ///     Connects to Photon; joining the lobby and then a random room follow through the Photon callbacks.
        /// </summary>
        public void Connect()
        {
            // The send rates are set on every call, before the state check, so they apply even
            // when no new connection starts.
            PhotonNetwork.sendRate = 10;
            PhotonNetwork.sendRateOnSerialize = 10;
            // Only a fully disconnected client starts connecting; calls made while connecting or
            // connected do nothing further.
            if (PhotonNetwork.connectionState != ConnectionState.Disconnected)
            {
                return;
            }
            try
            {
                PhotonNetwork.ConnectUsingSettings(GlobalConstants.Version);
            }
            catch
            {
                // Exceptions from the connect call are logged and not rethrown, so callers see no
                // error.
                Debug.LogWarning("Couldn't connect to server");
            }
        }

        private void OnConnectedToPhoton()
        {
            if (IsHost)
            {
                return;
            }
        }

        private void OnJoinedLobby()
        {
            if (IsHost)
            {
                return;
            }
            if (QuitOnLogout)
            {
                Application.Quit();
                return;
            }
            Debug.Log("OnJoinedLobby");
            // Joins a room only from the main menu; anywhere else the lobby join ends in a
            // disconnect, which OnDisconnectedFromPhoton turns into a return to MainMenu.
            if (Application.loadedLevelName == "MainMenu")
            {
                PhotonNetwork.JoinRandomRoom(null, GlobalConstants.MaxPlayersInRoom);
            }
            else
            {
                PhotonNetwork.Disconnect();
            }
        }

        private void OnPhotonCreateRoomFailed()
        {
            if (IsHost)
            {
                return;
            }
        }

        private void OnPhotonJoinRoomFailed()
        {
            if (IsHost)
            {
                return;
            }
        }

        void OnPhotonRandomJoinFailed()
        {
            // Creates a room capped at MaxPlayersInRoom; passing null as the name leaves the
            // naming to the Photon server.
            RoomOptions options = new RoomOptions { maxPlayers = GlobalConstants.MaxPlayersInRoom };
            Debug.Log("Can't join random room!");

            PhotonNetwork.CreateRoom(null, options, TypedLobby.Default);
        }

        private void OnJoinedRoom()
        {
            // Pausing the message queue holds incoming network messages while the Game scene
            // loads; OnLevelWasLoaded resumes it.
            PhotonNetwork.isMessageQueueRunning = false;
            Application.LoadLevel("Game");
        }

        private void OnCreatedRoom()
        {
            Debug.Log("OnCreatedRoom");
        }

        private void OnLevelWasLoaded(int level)
        {
            // Resumes after every level load, including loads that did not pause it.
            PhotonNetwork.isMessageQueueRunning = true;
        }

        private void OnDisconnectedFromPhoton()
        {
            if (Application.loadedLevelName != "MainMenu")
            {
                Application.LoadLevel("MainMenu");
            }
        }

        private void OnFailedToConnectToPhoton(DisconnectCause cause)
        {
            if (IsHost)
            {
                return;
            }
            Debug.LogWarning("OnFailedToConnectToPhoton: " + cause);
        }

        private void OnConnectionFail(DisconnectCause cause)
        {
            if (IsHost)
            {
                return;
            }
            Debug.LogWarning("OnConnectionFail: " + cause);
        }

        private void OnLeftRoom()
        {
            if (IsHost)
            {
                return;
            }

            Debug.Log("OnLeftRoom");
        }

        private static void CreateInstance()
        {
            if (_instance == null)
            {
                // An existing object with this name is reused; a new one with the component is
                // made only when none is found.
                GameObject gameObject = GameObject.Find("MultiplayerConnector");
                if (gameObject == null)
                {
                    gameObject = new GameObject("MultiplayerConnector");
                    gameObject.AddComponent<MultiplayerConnector>();
                }
                _instance = gameObject.GetComponent<MultiplayerConnector>();
            }
        }

        public void OnApplicationFocus(bool focus)
        {
            // Losing focus disconnects, and the resulting callback sends the client back to
            // MainMenu.
            if (!focus)
            {
                PhotonNetwork.Disconnect();
            }
        }
        public void OnApplicationPause(bool pause)
        {
            if (pause)
            {
                PhotonNetwork.Disconnect();
            }
        }

        public void OnApplicationQuit()
        {
            PhotonNetwork.Disconnect();
        }

        #endregion
    }
}
#pragma warning restore
