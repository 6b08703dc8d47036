/*
 * Makes a button open a fixed store page when clicked. It also pulses its scale to 1.1 on x and y
 * and back forever, with each leg taking PulseDuration seconds (loop count -1 with Yoyo).
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.General
{
    internal class PopcornLinkBtn : Photon.MonoBehaviour
    {
        public Button Button;
        public float PulseDuration = 1.0f;
        public Ease Easing = Ease.InOutQuad;

        public void Awake()
        {
            this.Button.onClick.AddListener(() =>
            {
                Application.OpenURL("market://details?id=com.zenrolio.popcornchef");
            });
        }

        public void Start()
        {
            this.transform.DOScale(new Vector3(1.1f, 1.1f, 1.0f), PulseDuration).SetEase(Easing).SetLoops(-1, LoopType.Yoyo);
        }
    }
}
