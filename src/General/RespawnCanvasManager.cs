/*
 * Runs the respawn screen. Each time it is enabled, it fills the name field from the saved profile
 * and shows the last score from GameResultDeposit, or the game title when there is none. The
 * respawn button saves the typed name, sets the Photon player name and raises RespawnActivated.
 * The menu button disconnects from Photon, which MultiplayerConnector turns into a return to
 * MainMenu.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.General
{
    internal class RespawnCanvasManager : Photon.MonoBehaviour
    {
        public Button RespawnButton;
        public Button MenuButton;
        public InputField NameInputField;
        public Text ScoreText;

        public event EventHandler RespawnActivated;

        public void Awake()
        {
            this.RespawnButton.onClick.AddListener(() =>
            {
                PlayerManager.Instance.SetName(NameInputField.text);
                // Only the network name is cut to 14 characters; SetName receives the text as
                // typed.
                PhotonNetwork.player.name = GlobalConstants.GetFormattedName(NameInputField.text);

                if (this.RespawnActivated != null)
                {
                    this.RespawnActivated(this, EventArgs.Empty);
                }
            });

            this.MenuButton.onClick.AddListener(PhotonNetwork.Disconnect);
        }

        public void OnEnable()
        {
            var playerData = PlayerManager.Instance.GetPlayerDataFromDisk();
            // An empty saved name leaves whatever the field already holds.
            if (playerData != null && !string.IsNullOrEmpty(playerData.Name))
            {
                this.NameInputField.text = playerData.Name;
            }

            if (GameResultDeposit.result != null)
            {
                ScoreText.text = "Score = " + GameResultDeposit.result.Score.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                ScoreText.text = "Agar Battles";
            }
        }
    }
}
