// Stand-in for Unity's UI components (UnityEngine.UI) and for DG.Tweening, whose namespace AppLoader
// imports and uses nothing of. Nothing is drawn: an image keeps its sprite, a text its string.
using System;

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite;

        public void SetNativeSize()
        {
        }
    }

    public class Text : MonoBehaviour
    {
        public string text;
    }

    public class Button : MonoBehaviour
    {
        /// <summary>
        /// A property, so a copied button has its own listeners, as in Unity.
        /// </summary>
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            private Action m_Listeners;

            public void AddListener(Action listener)
            {
                m_Listeners += listener;
            }

            public void Invoke()
            {
                m_Listeners?.Invoke();
            }
        }
    }
}

namespace DG.Tweening
{
    internal class Namespace
    {
    }
}
