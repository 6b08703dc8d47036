/*
 * Shows progress by setting a UI image's fill amount from a fraction clamped to 0–1.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Common {
    class ProgressBar : MonoBehaviour {
        public Image foreground;
        public Text level;
        public Text levelPoints;

        private float _progressNormalized;

        public float ProgressNormalized {
            get => _progressNormalized;
            set {
                // Clamping before storing means input such as 1.4 stores and displays 1, so the
                // field and the image never disagree.
                _progressNormalized = Mathf.Clamp(value, 0, 1);
                foreground.fillAmount = _progressNormalized;
            }
        }
    }
}
