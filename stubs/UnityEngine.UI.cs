// Stand-in for Unity's UI module (UnityEngine.UI): only the members that src/ calls. Nothing is
// drawn; the host (example/) reads the texts of the active objects.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        internal override Component CloneFor(GameObject owner)
        {
            Button copy = (Button)base.CloneFor(owner);
            copy.onClick = new ButtonClickedEvent();
            return copy;
        }
    }

    public class InputField : MonoBehaviour
    {
        public class SubmitEvent : UnityEvent<string>
        {
        }

        public string text = string.Empty;
        public SubmitEvent onEndEdit = new SubmitEvent();

        /// <summary>
        /// Gives the field the focus, which opens the phone's keyboard.
        /// </summary>
        public void ActivateInputField()
        {
        }
    }

    public class Text : MonoBehaviour
    {
        public string text = string.Empty;
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }

    public class Scrollbar : MonoBehaviour
    {
        public float value;
    }

    public class ScrollRect : MonoBehaviour
    {
        public float verticalNormalizedPosition;
        public Scrollbar verticalScrollbar;
    }

    public class Canvas : Behaviour
    {
        public static void ForceUpdateCanvases()
        {
        }
    }
}
