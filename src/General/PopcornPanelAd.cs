/*
 * Shows this panel on one run per device. If the DidShowMobileStoreAd preference is absent or 0,
 * Awake sets it to 1 and wires the close and store-link buttons; otherwise the panel deactivates
 * itself at once.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.General
{
    internal class PopcornPanelAd : MonoBehaviour
    {
        public Button CloseButton;
        public Button AndroidLinkButton;

        public void Awake()
        {
            const string didShowMobileStoreAdKey = "DidShowMobileStoreAd";
            if (!PlayerPrefs.HasKey(didShowMobileStoreAdKey) || PlayerPrefs.GetInt(didShowMobileStoreAdKey) == 0)
            {
                // The flag is saved before the player does anything, so closing the panel or
                // quitting still counts as shown.
                PlayerPrefs.SetInt(didShowMobileStoreAdKey, 1);

                this.CloseButton.onClick.AddListener(() =>
                {
                    gameObject.SetActive(false);
                });

                this.AndroidLinkButton.onClick.AddListener(() =>
                {
                    Application.OpenURL("market://details?id=com.zenrolio.popcornchef");
                });
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }
}
