// Stand-in for the Unity engine, not Unity itself: UI texts (shown as lines on the console),
// buttons, input fields, keyboard events and scene loading.
using System;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.UI
{
    /// <summary>
    /// Shows its text on the console when it changes while visible; a text that changes every
    /// frame, such as the score, at most once a second.
    /// </summary>
    public class Text : Behaviour
    {
        static readonly Color plain = new Color(1, 1, 1);
        public string text = "";
        public Color color = plain;
        string shown, lastFrame;
        bool changedLastFrame;
        float nextShow;

        public override bool enabled
        {
            get => base.enabled;
            set
            {
                base.enabled = value;
                if (!value)
                    shown = null;
            }
        }

        void Update()
        {
            // A coloured text is marked with a star.
            var now = color.Equals(plain) ? text : text + " *";
            if (now != shown && (Time.time >= nextShow || !changedLastFrame))
            {
                if (text != "")
                    Engine.Show(now);
                shown = now;
                nextShow = Time.time + 1;
            }
            changedLastFrame = now != lastFrame;
            lastFrame = now;
        }
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent
        {
            Action listeners;

            public void AddListener(Action call) => listeners += call;

            public void Invoke() => listeners?.Invoke();
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class InputField : Behaviour
    {
        public Text textComponent;
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>Enter clicks the active button; typed letters and digits go into the active input field.</summary>
    public class EventSystem : MonoBehaviour
    {
        static T Active<T>() where T : Behaviour =>
            Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null && c.enabled);

        void Update()
        {
            if (Input.GetKey("return"))
                Active<Button>()?.onClick.Invoke();
            var field = Active<InputField>();
            if (field == null)
                return;
            var typed = field.textComponent;
            foreach (var key in Input.keys)
            {
                if (key.Length == 1 && char.IsLetterOrDigit(key[0]))
                    typed.text += key;
                else if (key == "backspace" && typed.text.Length > 0)
                    typed.text = typed.text.Substring(0, typed.text.Length - 1);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>At the end of the frame every object goes and the registered scene is built.</summary>
        public static void LoadScene(string sceneName) => Engine.sceneToLoad = sceneName;
    }
}
