// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI): the members the game's scripts call, what the start
// needs to build a scene in code, and MonoBehaviour.RunFrame, a stand-in-only call that runs one frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        static readonly List<GameObject> doomed = new List<GameObject>();

        // As in Unity, the object is removed at the end of the frame
        public static void Destroy(GameObject obj)
        {
            doomed.Add(obj);
        }

        // The stand-in loads no scenes, so every object stays
        public static void DontDestroyOnLoad(Object target)
        {
        }

        // Clones the object with its children and components; fields that pointed inside the original point inside the clone
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            var map = new Dictionary<object, object>();
            var copy = Copy(original, parent, map);
            copy.name = original.name + "(Clone)";
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                for (var type = pair.Key.GetType(); type != typeof(Component) && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        field.SetValue(pair.Value, Remap(field.GetValue(pair.Key), map));
                    }
                }
            }
            return copy;
        }

        static GameObject Copy(GameObject original, Transform parent, Dictionary<object, object> map)
        {
            var copy = new GameObject(original.name);
            copy.SetActive(original.activeSelf);
            copy.transform.SetParent(parent);
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (var component in original.components.Where(c => !(c is Transform)))
            {
                map[component] = copy.AddComponent(component.GetType());
            }
            foreach (var child in original.transform.children)
            {
                Copy(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(Remap(array.GetValue(i), map), i);
                }
                return copy;
            }
            return value != null && map.TryGetValue(value, out var mapped) ? mapped : value;
        }

        internal static void RemoveDoomed()
        {
            foreach (var obj in doomed)
            {
                obj.transform.SetParent(null);
                Remove(obj);
            }
            doomed.Clear();
        }

        static void Remove(GameObject obj)
        {
            // A destroyed object still compares unequal to null here, unlike Unity, where a
            // destroyed object equals null.
            obj.destroyed = true;
            GameObject.all.Remove(obj);
            foreach (var child in obj.transform.children)
            {
                Remove(child.gameObject);
            }
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            all.Add(this);
        }

        public void SetActive(bool value)
        {
            // Only the flag changes: OnEnable and OnDisable are not sent, unlike Unity.
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            // Awake waits for the next RunFrame here, while Unity runs it inside AddComponent when
            // the object is active.
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform parent)
        {
            this.parent?.children.Remove(this);
            this.parent = parent;
            parent?.children.Add(this);
        }
    }

    public class MonoBehaviour : Component
    {
        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
        }

        static readonly HashSet<MonoBehaviour> awoken = new HashSet<MonoBehaviour>();
        static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        static readonly List<Routine> routines = new List<Routine>();

        // Runs the coroutine to its first yield at once, then a step each frame
        public void StartCoroutine(IEnumerator routine)
        {
            var r = new Routine { owner = this, steps = routine };
            if (Resume(r))
            {
                routines.Add(r);
            }
        }

        // Stand-in only: one frame of the engine
        public static void RunFrame()
        {
            foreach (var b in Live().Where(awoken.Add).ToList())
            {
                Send(b, "Awake");
            }
            foreach (var b in Live().Where(started.Add).ToList())
            {
                Send(b, "Start");
            }
            foreach (var b in Live())
            {
                Send(b, "Update");
            }
            // A coroutine started during this frame's Update is stepped again here in the same
            // frame, where Unity resumes a yield of null only on the next frame.
            routines.RemoveAll(r => !Resume(r));
            foreach (var b in Live())
            {
                Send(b, "LateUpdate");
            }
            RemoveDoomed();
        }

        static List<MonoBehaviour> Live()
        {
            return GameObject.all.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
        }

        static void Send(MonoBehaviour behaviour, string message)
        {
            var method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            try
            {
                method?.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        // False once the coroutine has ended, thrown or lost its object
        static bool Resume(Routine r)
        {
            try
            {
                // Only destruction ends a routine here. Unity also stops a behaviour's coroutines
                // when its object is deactivated.
                if (r.owner.gameObject.destroyed)
                {
                    return false;
                }
                return r.steps.Current is CustomYieldInstruction wait && wait.keepWaiting || r.steps.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return false;
            }
        }
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting => !predicate();
    }

    // There is no network here: the texture is a blank placeholder named after the URL
    public class WWW : CustomYieldInstruction, IDisposable
    {
        public Texture2D texture { get; }

        public WWW(string url)
        {
            texture = new Texture2D(1, 1) { name = url };
        }

        public override bool keepWaiting => false;

        public void Dispose()
        {
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            // Only the type and message are printed, with no stack trace as Unity's console shows.
            Console.WriteLine(exception.GetType().Name + ": " + exception.Message);
        }
    }

    // The saved game, read once from PlayerPrefs.txt (key=value lines) in the working directory
    public static class PlayerPrefs
    {
        static Dictionary<string, string> saved;

        static Dictionary<string, string> Saved()
        {
            if (saved != null)
            {
                return saved;
            }
            saved = new Dictionary<string, string>();
            if (File.Exists("PlayerPrefs.txt"))
            {
                // Lines without '=' are skipped, keys and values are trimmed, and a later line for
                // the same key wins.
                foreach (var line in File.ReadAllLines("PlayerPrefs.txt").Where(l => l.Contains('=')))
                {
                    saved[line.Substring(0, line.IndexOf('=')).Trim()] = line.Substring(line.IndexOf('=') + 1).Trim();
                }
            }
            return saved;
        }

        public static bool HasKey(string key)
        {
            return Saved().ContainsKey(key);
        }

        public static int GetInt(string key)
        {
            // A saved value that is not a whole number throws FormatException here, whereas Unity
            // returns the default for a key not stored as an int.
            return Saved().TryGetValue(key, out var value) ? int.Parse(value) : 0;
        }

        public static string GetString(string key)
        {
            return Saved().TryGetValue(key, out var value) ? value : "";
        }
    }

    public class Texture2D : Object
    {
        public int width;
        public int height;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { name = texture.name };
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public struct Vector2
    {
        public float x, y;
        public static Vector2 zero => new Vector2();
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public override string ToString()
        {
            return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
        }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height)
        {
        }
    }

    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite;
        public Color color = new Color(1f, 1f, 1f);
    }

    public class Text : Component
    {
        public string text = "";
    }

    public class InputField : Component
    {
        public string text = "";
    }
}
