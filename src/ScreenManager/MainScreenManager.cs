/*
 * Drives the main menu: it fills the name field from saved player data. The play button saves the
 * name, copies its formatted form to the Photon player and connects when disconnected. Photon's
 * disconnect and failure callbacks show a status message and bring back the button and field that
 * were hidden while joining.
 */
using Assets.Scripts.General;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.ScreenManager
{
    // ReSharper disable once CheckNamespace
    internal class MainScreenManager : Photon.MonoBehaviour
    {
        public Button PlayButton;
        public Text StatusText;
        public InputField NameInputField;

        public void Awake()
        {
            var data = PlayerManager.Instance.GetPlayerDataFromDisk();

            if (data != null && !string.IsNullOrEmpty(data.Name))
            {
                NameInputField.text = data.Name;
            }

            PlayButton.onClick.AddListener(() =>
            {
                PlayerManager.Instance.SetName(NameInputField.text);

                // The name is formatted the same way SetName stores it, so the saved name and the
                // network name agree.
                PhotonNetwork.player.name = GlobalConstants.GetFormattedName(NameInputField.text);

                // Connecting only from Disconnected stops repeated clicks during a connection
                // attempt from starting another one.
                if (PhotonNetwork.connectionState == ConnectionState.Disconnected)
                {
                    StatusText.text = "joining... please wait";

                    SetIsInputActive(false);

                    MultiplayerConnector.Instance.Connect();
                }
            });
        }

        public void Start()
        {
            // This runs after Awake has filled the field, so the network name is set even if play
            // is never pressed.
            PlayerManager.Instance.SetName(NameInputField.text);

            PhotonNetwork.player.name = GlobalConstants.GetFormattedName(NameInputField.text);
        }

        private void OnDisconnectedFromPhoton()
        {
            StatusText.text = "disconnected, please try again later";

            SetIsInputActive(true);
        }

        private void OnFailedToConnectToPhoton(DisconnectCause cause)
        {
            StatusText.text = "failed to connect, please try again later";

            SetIsInputActive(true);
        }

        private void OnConnectionFail(DisconnectCause cause)
        {
            StatusText.text = "failed to connect, please try again later";

            SetIsInputActive(true);
        }

        private void SetIsInputActive(bool isActive)
        {
            PlayButton.gameObject.SetActive(isActive);
            NameInputField.gameObject.SetActive(isActive);
        }

        private void OnPhotonMaxCccuReached()
        {
            StatusText.text = "Server reached max capacity. We are upgrading this alpha version.";
            SetIsInputActive(true);
        }
    }
}
