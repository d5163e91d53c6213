// Stand-in for the Unity engine (UnityEngine), which can't run here. No scene or prefab files exist:
// adding a component gives each of its null [SerializeField] Component or GameObject fields a new child
// object named after the field, filled the same way in turn. Engine is the host's frame step and quit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public class Object
    {
        internal bool m_Destroyed;

        public virtual string name { get; set; }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool t_ANull = a is null || a.m_Destroyed;
            bool t_BNull = b is null || b.m_Destroyed;
            return (t_ANull || t_BNull) ? (t_ANull && t_BNull) : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return base.Equals(other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Copies the original's whole object tree: new components (initializers run), public and
        /// [SerializeField] fields copied, references inside the tree pointed at the copies, Awake called.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject t_Root = original as GameObject ?? ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> t_Map = new Dictionary<Object, Object>();
            List<Component> t_Copies = new List<Component>();
            CopyTree(t_Root, null, t_Map, t_Copies);
            foreach (KeyValuePair<Object, Object> t_Pair in t_Map)
            {
                if (t_Pair.Key is Component)
                {
                    foreach (FieldInfo t_Field in Engine.SerializedFields(t_Pair.Key.GetType()))
                    {
                        object t_Value = t_Field.GetValue(t_Pair.Key);
                        if (t_Value is Object t_Obj && t_Map.ContainsKey(t_Obj))
                        {
                            t_Value = t_Map[t_Obj];
                        }
                        t_Field.SetValue(t_Pair.Value, t_Value);
                    }
                }
            }
            // Awake is sent to every copy, inactive ones included, whereas Unity waits until the
            // object is active.
            foreach (Component t_Copy in t_Copies)
            {
                Engine.SendMessage(t_Copy, "Awake");
            }
            return (T)t_Map[original];
        }

        private static void CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<Component> copies)
        {
            // The copied root keeps the plain source name, whereas Unity appends "(Clone)".
            GameObject t_Copy = new GameObject(source.name);
            t_Copy.SetActive(source.activeSelf);
            t_Copy.transform.SetParent(parent);
            map[source] = t_Copy;
            foreach (Component t_Comp in source.m_Components)
            {
                if (t_Comp is Transform)
                {
                    map[t_Comp] = t_Copy.transform;
                    continue;
                }
                Component t_New = (Component)Activator.CreateInstance(t_Comp.GetType());
                t_Copy.Attach(t_New);
                map[t_Comp] = t_New;
                copies.Add(t_New);
            }
            foreach (Transform t_Child in source.transform.children.ToArray())
            {
                CopyTree(t_Child.gameObject, t_Copy.transform, map, copies);
            }
        }

        /// <summary>
        /// Destruction happens at once and sends no OnDestroy, whereas Unity defers it to the end
        /// of the frame and sends OnDestroy; the cast also makes a Component argument throw, while
        /// Unity can destroy a single component.
        /// </summary>
        public static void Destroy(Object obj)
        {
            // The scripts only destroy whole objects.
            GameObject t_Obj = (GameObject)obj;
            t_Obj.transform.SetParent(null);
            Engine.DestroyTree(t_Obj);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 one
        {
            get { return new Vector3(1, 1, 1); }
        }
    }

    public class Sprite : Object
    {
    }

    public class GameObject : Object
    {
        internal List<Component> m_Components = new List<Component>();

        public Transform transform { get; private set; }

        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Engine.s_Objects.Add(this);
        }

        /// <summary>
        /// Only the flag changes: no OnEnable or OnDisable is sent, unlike Unity.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        internal bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        internal void Attach(Component comp)
        {
            comp.gameObject = this;
            m_Components.Add(comp);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component t_Comp = (Component)Activator.CreateInstance(type);
            Attach(t_Comp);
            foreach (FieldInfo t_Field in Engine.SerializedFields(type))
            {
                Type t_Type = t_Field.FieldType;
                bool t_Fillable = t_Type == typeof(GameObject) || (typeof(Component).IsAssignableFrom(t_Type) && !t_Type.IsAbstract);
                if (t_Field.GetCustomAttribute<SerializeField>() == null || !t_Fillable || t_Field.GetValue(t_Comp) != null)
                {
                    continue;
                }
                GameObject t_Child = new GameObject(t_Field.Name);
                t_Child.transform.SetParent(transform);
                if (t_Type == typeof(GameObject))
                {
                    t_Field.SetValue(t_Comp, t_Child);
                }
                else
                {
                    t_Field.SetValue(t_Comp, t_Type == typeof(Transform) ? t_Child.transform : t_Child.AddComponent(t_Type));
                }
            }
            // Awake runs here even on an inactive object, whereas Unity holds it back until the
            // object becomes active.
            Engine.SendMessage(t_Comp, "Awake");
            return t_Comp;
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component t_Comp in m_Components)
            {
                if (t_Comp is T t_Found)
                {
                    return t_Found;
                }
            }
            return null;
        }
        public T GetComponentInChildren<T>() where T : class
        {
            // As in Unity, only active objects are searched.
            if (!activeSelf)
            {
                return null;
            }
            T t_Found = GetComponent<T>();
            foreach (Transform t_Child in transform.children)
            {
                t_Found = t_Found ?? t_Child.gameObject.GetComponentInChildren<T>();
            }
            return t_Found;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get; private set; }

        public List<Transform> children { get; } = new List<Transform>();

        /// <summary>
        /// Local position and scale stay as they were, whereas Unity's SetParent by default changes
        /// them to keep the world position.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool m_Started;
    }

    public static class Application
    {
        /// <summary>
        /// A save folder under the working directory in a writable field, whereas Unity gives a
        /// per-user platform folder through a read-only property.
        /// </summary>
        public static string persistentDataPath = Path.Combine(Directory.GetCurrentDirectory(), "save");
    }

    /// <summary>
    /// Strings kept in a JSON file under persistentDataPath.
    /// </summary>
    public static class PlayerPrefs
    {
        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        private static Dictionary<string, string> ReadAll()
        {
            return File.Exists(FilePath) ? System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return ReadAll().TryGetValue(key, out string t_Value) ? t_Value : defaultValue;
        }

        /// <summary>
        /// Every set rewrites the whole file at once, whereas Unity keeps changes in memory until
        /// quit or PlayerPrefs.Save.
        /// </summary>
        public static void SetString(string key, string value)
        {
            Dictionary<string, string> t_All = ReadAll();
            t_All[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, System.Text.Json.JsonSerializer.Serialize(t_All));
        }
    }

    public static class Time
    {
        private static readonly System.Diagnostics.Stopwatch s_Clock = System.Diagnostics.Stopwatch.StartNew();

        /// <summary>
        /// Read live from a stopwatch, so it moves within a frame; Unity's Time.time stays fixed
        /// for the whole frame.
        /// </summary>
        public static float time
        {
            get { return (float)s_Clock.Elapsed.TotalSeconds; }
        }
    }

    /// <summary>
    /// The host's side of the engine: the live objects, a frame step, a quit and a reset.
    /// </summary>
    public static class Engine
    {
        internal static List<GameObject> s_Objects = new List<GameObject>();

        public static List<GameObject> rootObjects
        {
            get { return s_Objects.FindAll(o => o.transform.parent == null); }
        }

        /// <summary>
        /// Start once for each active behaviour not yet started, then Update for each active one.
        /// </summary>
        public static void RunFrame()
        {
            List<MonoBehaviour> t_Active = ActiveBehaviours();
            foreach (MonoBehaviour t_Behaviour in t_Active)
            {
                if (!t_Behaviour.m_Started && !t_Behaviour.m_Destroyed)
                {
                    t_Behaviour.m_Started = true;
                    SendMessage(t_Behaviour, "Start");
                }
            }
            foreach (MonoBehaviour t_Behaviour in t_Active)
            {
                if (!t_Behaviour.m_Destroyed && t_Behaviour.gameObject.activeInHierarchy)
                {
                    SendMessage(t_Behaviour, "Update");
                }
            }
        }

        public static void Quit()
        {
            foreach (GameObject t_Obj in s_Objects.ToArray())
            {
                foreach (Component t_Comp in t_Obj.m_Components.ToArray())
                {
                    SendMessage(t_Comp, "OnApplicationQuit");
                }
            }
        }

        /// <summary>
        /// Destroys every object, for a host that starts again.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject t_Obj in s_Objects.ToArray())
            {
                DestroyTree(t_Obj);
            }
        }

        private static List<MonoBehaviour> ActiveBehaviours()
        {
            List<MonoBehaviour> t_List = new List<MonoBehaviour>();
            foreach (GameObject t_Obj in s_Objects)
            {
                if (t_Obj.activeInHierarchy)
                {
                    foreach (Component t_Comp in t_Obj.m_Components)
                    {
                        if (t_Comp is MonoBehaviour t_Behaviour)
                        {
                            t_List.Add(t_Behaviour);
                        }
                    }
                }
            }
            return t_List;
        }

        internal static void DestroyTree(GameObject obj)
        {
            obj.m_Destroyed = true;
            s_Objects.Remove(obj);
            foreach (Component t_Comp in obj.m_Components)
            {
                t_Comp.m_Destroyed = true;
            }
            foreach (Transform t_Child in obj.transform.children)
            {
                DestroyTree(t_Child.gameObject);
            }
        }

        /// <summary>
        /// Public and [SerializeField] instance fields, base classes' private ones included.
        /// </summary>
        internal static List<FieldInfo> SerializedFields(Type type)
        {
            List<FieldInfo> t_Fields = new List<FieldInfo>();
            for (Type t_Type = type; t_Type != null; t_Type = t_Type.BaseType)
            {
                foreach (FieldInfo t_Field in t_Type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!t_Field.IsInitOnly && (t_Field.IsPublic || t_Field.GetCustomAttribute<SerializeField>() != null))
                    {
                        t_Fields.Add(t_Field);
                    }
                }
            }
            return t_Fields;
        }

        /// <summary>
        /// Calls a message method found by name, as Unity does, in the class or a base class.
        /// </summary>
        internal static void SendMessage(Component target, string message)
        {
            for (Type t_Type = target.GetType(); t_Type != null; t_Type = t_Type.BaseType)
            {
                MethodInfo t_Method = t_Type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                if (t_Method != null)
                {
                    t_Method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
                    return;
                }
            }
        }
    }
}
