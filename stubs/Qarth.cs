// Stand-in for the Qarth framework's runtime parts: logging, singletons, events, panels and the
// message, sound and analytics managers, which print what they get.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Qarth
{
    public static class Log
    {
        public static void i(string format, params object[] args)
        {
            Console.WriteLine(string.Format(format, args));
        }

        public static void w(string format, params object[] args)
        {
            Console.WriteLine("[W] " + string.Format(format, args));
        }
    }

    public class TSingleton<T> where T : class, new()
    {
        private static T s_Instance;

        public static T S
        {
            get { return s_Instance ?? (s_Instance = new T()); }
        }
    }

    /// <summary>
    /// Made on first use as an object named after T holding the component.
    /// </summary>
    public class TMonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T s_Instance;

        public static T S
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                return s_Instance;
            }
        }
    }

    public class EventSystem
    {
        private Dictionary<object, Action<object[]>> m_Handlers = new Dictionary<object, Action<object[]>>();

        public void Register(object key, Action<object[]> handler)
        {
            m_Handlers.TryGetValue(key, out Action<object[]> t_Handlers);
            m_Handlers[key] = t_Handlers + handler;
        }

        public void Send(object key, params object[] args)
        {
            if (m_Handlers.TryGetValue(key, out Action<object[]> t_Handlers))
            {
                t_Handlers(args);
            }
        }
    }

    public class AbstractPanel : MonoBehaviour
    {
        public virtual void OnPanelOpen(params object[] args)
        {
        }

        public void CloseSelfPanel()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// No art here: a blank sprite of that name.
        /// </summary>
        public Sprite FindSprite(string spriteName)
        {
            return new Sprite { name = spriteName };
        }
    }

    /// <summary>
    /// The panel for an id is the AbstractPanel class of the same name, in the id's own assembly.
    /// </summary>
    public class UIMgr : TMonoSingleton<UIMgr>
    {
        public void OpenPanel(Enum uiId, params object[] args)
        {
            foreach (Type t_Type in uiId.GetType().Assembly.GetTypes())
            {
                if (t_Type.Name == uiId.ToString() && typeof(AbstractPanel).IsAssignableFrom(t_Type))
                {
                    AbstractPanel t_Panel = (AbstractPanel)new GameObject(t_Type.Name).AddComponent(t_Type);
                    t_Panel.OnPanelOpen(args);
                    return;
                }
            }
            Log.w("No panel for {0}", uiId);
        }
    }

    public class FloatMessage
    {
        public void ShowMsg(string msg)
        {
            Console.WriteLine("[Message] " + msg);
        }
    }

    public class AudioMgr : TMonoSingleton<AudioMgr>
    {
        public void PlaySound(string sound)
        {
            Console.WriteLine("[Sound] " + sound);
        }
    }

    public class DataAnalysisMgr : TMonoSingleton<DataAnalysisMgr>
    {
        public void CustomEvent(string eventId, string label)
        {
            Console.WriteLine("[Event] " + eventId + " " + label);
        }
    }

    public class SoundButton
    {
        public static string defaultClickSound = "sound_click";
    }
}
