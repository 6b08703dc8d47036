// Stand-in for Unity's UI (UnityEngine.Events, UnityEngine.UI, UnityEngine.EventSystems): plain components holding their state, with touch hit tests on buttons.
namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private UnityAction _calls;

        public void AddListener(UnityAction call)
        {
            _calls += call;
        }

        public void RemoveListener(UnityAction call)
        {
            _calls -= call;
        }

        public void Invoke()
        {
            _calls?.Invoke();
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Text : MonoBehaviour
    {
        public string text = "";
        public Color color = new Color(0, 0, 0);
    }

    public class Image : MonoBehaviour
    {
        public float fillAmount = 1;
    }

    public class InputField : MonoBehaviour
    {
        private string _text = "";

        public string text
        {
            get => _text;
            set => _text = value ?? "";
        }
    }

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }
}

namespace UnityEngine.EventSystems
{
    using UnityEngine.UI;

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current => Engine.Active<EventSystem>().Find(e => e.enabled);

        /// <summary>
        /// A touch counts as over the UI only inside the sizeDelta box centred on an enabled
        /// Button's position; Unity hits any raycast-target UI element, not only buttons.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);
                if (touch.fingerId != pointerId)
                {
                    continue;
                }
                foreach (var button in Engine.Active<Button>())
                {
                    if (button.enabled && button.transform is RectTransform rect
                        && Mathf.Abs(touch.position.x - rect.position.x) <= rect.sizeDelta.x / 2
                        && Mathf.Abs(touch.position.y - rect.position.y) <= rect.sizeDelta.y / 2)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
