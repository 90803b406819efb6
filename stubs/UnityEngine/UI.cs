// Stand-in for the Unity engine (not Unity): the UI components the game's scripts use (state only,
// nothing drawn) and UnityEvent.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase { }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> m_listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { m_listeners.Add(call); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> a in m_listeners.ToArray())
            {
                a(arg0);
            }
        }
    }
}

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Image : Graphic
    {
        public Sprite sprite;

        // Sizes the RectTransform to the sprite's own size in pixels.
        public void SetNativeSize()
        {
            if (sprite != null && transform is RectTransform rect)
            {
                rect.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
            }
        }
    }

    public class InputField : Behaviour
    {
        public Text textComponent;
        public int characterLimit;
        public Events.UnityEvent<string> onEndEdit = new Events.UnityEvent<string>();
        public Events.UnityEvent<string> onValueChanged = new Events.UnityEvent<string>();
        string m_text = "";

        public string text
        {
            get { return m_text; }
            set
            {
                string v = value ?? "";
                if (characterLimit > 0 && v.Length > characterLimit)
                {
                    v = v.Substring(0, characterLimit);
                }
                if (v == m_text)
                {
                    return;
                }
                m_text = v;
                if (textComponent != null)
                {
                    textComponent.text = v;
                }
                onValueChanged.Invoke(v);
            }
        }

        /// <summary>Host: the player types these characters one by one, then ends the edit.</summary>
        public void Type(string characters)
        {
            foreach (char ch in characters)
            {
                // With characterLimit 3, typing ABCD sends ABCD to the setter, which cuts it back
                // to ABC; that equals the current text, so the fourth character raises no
                // onValueChanged, and onEndEdit then gets ABC.
                text = m_text + ch;
            }
            onEndEdit.Invoke(m_text);
        }
    }
}
