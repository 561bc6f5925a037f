// Stand-in for the Unity engine (UnityEngine, UnityEngine.Rendering, UnityEngine.AddressableAssets).
// A plain object tree with the lifecycle the plug-in relies on: Awake on an active object,
// OnDestroy, Update on the host's frame step, Instantiate copying a hierarchy. No rendering,
// physics or scenes. The asset bundle reads a text list of "Type path" lines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        /// <summary>False for null and for a destroyed object, as in Unity.</summary>
        public static implicit operator bool(Object obj) => obj is not null && !obj.destroyed;

        public static void Destroy(Object obj)
        {
            // Destroys at once, whereas Unity waits until the end of the current frame, so there
            // the object still tests true until then.
            if (obj is GameObject gameObject)
            {
                gameObject.transform.Attach(null);
                foreach (Transform transform in gameObject.GetComponentsInChildren<Transform>(true))
                {
                    transform.gameObject.destroyed = true;
                    transform.gameObject.components.ToList().ForEach(component => component.Remove());
                }
            }
            else if (obj is Component component)
            {
                component.Remove();
            }
        }

        /// <summary>There are no scene loads here, so everything already survives them.</summary>
        public static void DontDestroyOnLoad(Object target) { }

        /// <summary>Copies a GameObject with its children and components. References between
        /// them point into the copy; the copy is named "(Clone)" and wakes up when active.</summary>
        public static T Instantiate<T>(T original, Transform parent = null) where T : Object
        {
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            // Only a GameObject can be copied here, whereas Unity also accepts a component and
            // returns the clone's matching component.
            GameObject copy = Copy((GameObject)(Object)original, copies);
            foreach (Component component in copies.Values.OfType<Component>().Where(component => component is not Transform))
            {
                for (Type type = component.GetType(); type != typeof(Object); type = type.BaseType)
                {
                    // Copies every instance field, private ones included, whereas Unity carries
                    // over only serialized fields and leaves the rest at their defaults.
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        field.SetValue(component, Remap(field.GetValue(component), copies));
                    }
                }
            }
            copy.name = original.name + "(Clone)";
            copy.transform.SetParent(parent);
            return (T)(Object)copy;
        }

        private static GameObject Copy(GameObject source, Dictionary<Object, Object> copies)
        {
            GameObject copy = new GameObject(source.name) { activeSelf = source.activeSelf };
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            copies[source] = copy;
            copies[source.transform] = copy.transform;
            foreach (Component component in source.components.Where(component => component is not Transform))
            {
                Component clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                clone.awoken = false;
                copy.components.Add(clone);
                copies[component] = clone;
            }
            foreach (Transform child in source.transform.children)
            {
                Copy(child.gameObject, copies).transform.Attach(copy.transform);
            }
            return copy;
        }

        private static object Remap(object value, Dictionary<Object, Object> copies)
        {
            switch (value)
            {
                case Object obj:
                    return copies.TryGetValue(obj, out Object copy) ? copy : obj;
                case Array array:
                    Array arrayCopy = (Array)array.Clone();
                    for (int i = 0; i < arrayCopy.Length; i++) arrayCopy.SetValue(Remap(arrayCopy.GetValue(i), copies), i);
                    return arrayCopy;
                case IList list when value.GetType().IsGenericType:
                    IList listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) listCopy.Add(Remap(item, copies));
                    return listCopy;
                default:
                    return value;
            }
        }

        public override string ToString() => name;
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this, awoken = true };
            components.Add(transform);
        }

        public Transform transform { get; }
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
            // Turning an object off calls no OnDisable and turning it on calls no OnEnable, as
            // Unity would; only pending Awakes run.
            transform.WakeUp();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            // Only Awake runs here, whereas Unity would also call OnEnable now and Start before
            // the component's first Update.
            if (activeInHierarchy) component.Awaken();
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public bool TryGetComponent<T>(out T component) => (component = GetComponent<T>()) != null;

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => transform.GetComponentsInChildren<T>(includeInactive);
    }

    public class Component : Object
    {
        internal bool awoken;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public bool TryGetComponent<T>(out T component) => gameObject.TryGetComponent(out component);

        public T GetComponentInParent<T>()
        {
            for (Transform current = transform; current is not null; current = current.parent)
            {
                if (current.gameObject.TryGetComponent(out T component)) return component;
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            Collect(transform);
            return found.ToArray();

            void Collect(Transform current)
            {
                if (!includeInactive && !current.gameObject.activeInHierarchy) return;
                found.AddRange(current.gameObject.components.OfType<T>());
                foreach (Transform child in current.children) Collect(child);
            }
        }

        internal void Awaken()
        {
            if (awoken) return;
            awoken = true;
            if (this is MonoBehaviour behaviour) MonoBehaviour.live.Add(behaviour);
            SendMessage("Awake");
        }

        internal void Remove()
        {
            gameObject.components.Remove(this);
            destroyed = true;
            if (this is MonoBehaviour behaviour) MonoBehaviour.live.Remove(behaviour);
            if (awoken) SendMessage("OnDestroy");
        }

        /// <summary>Calls this component's method of that name, public or not, when it has one.</summary>
        public void SendMessage(string methodName)
        {
            try
            {
                // Calls the method on this component only, whereas Unity's SendMessage reaches
                // every MonoBehaviour on the object and by default reports an error when none has
                // the method.
                GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)?.Invoke(this, null);
            }
            catch (TargetInvocationException exception)
            {
                ExceptionDispatchInfo.Capture(exception.InnerException).Throw();
            }
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }
        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        /// <summary>Follows a path of child names separated by "/"; null when a step is missing.</summary>
        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                current = current.children.FirstOrDefault(child => child.name == part);
                if (current is null) return null;
            }
            return current;
        }

        public void SetParent(Transform newParent)
        {
            // Keeps the local position and scale, whereas Unity's SetParent keeps the world
            // position by default and adjusts the local values.
            Attach(newParent);
            WakeUp();
        }

        internal void Attach(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        /// <summary>Runs Awake on every component below here that has just become active.</summary>
        internal void WakeUp()
        {
            foreach (Component component in GetComponentsInChildren<Component>().Where(component => !component.awoken))
            {
                component.Awaken();
            }
        }
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        internal static readonly List<MonoBehaviour> live = new List<MonoBehaviour>();
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Transform[] bones = Array.Empty<Transform>();
        public Mesh sharedMesh;
    }

    public class Light : Behaviour { }

    public class Material : Object
    {
        public Shader shader;
    }

    public class Shader : Object { }

    public class Texture : Object { }

    public class Texture2D : Texture { }

    public class Sprite : Object
    {
        public Texture texture;
    }

    public class Mesh : Object { }

    public class AnimationCurve { }

    public struct Vector3 : IEquatable<Vector3>
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public static Vector3 one => new Vector3(1f, 1f, 1f);

        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public bool Equals(Vector3 other) => x == other.x && y == other.y && z == other.z;
        public override bool Equals(object obj) => obj is Vector3 other && Equals(other);
        public override int GetHashCode() => (x, y, z).GetHashCode();
        public override string ToString() => $"({x}, {y}, {z})";
    }

    /// <summary>Game time, moved on by the host's frame step, which also runs Update.</summary>
    public static class Time
    {
        public static float time { get; private set; }

        public static void Advance(float seconds)
        {
            time += seconds;
            foreach (MonoBehaviour behaviour in MonoBehaviour.live.ToArray().Where(behaviour => behaviour && behaviour.gameObject.activeInHierarchy))
            {
                behaviour.SendMessage("Update");
            }
        }
    }

    /// <summary>Unity's random numbers; the host may seed them.</summary>
    public static class Random
    {
        private static System.Random random = new System.Random();

        public static void InitState(int seed) => random = new System.Random(seed);

        public static float value => (float)random.NextDouble();

        /// <summary>
        /// Can never return the maximum, since NextDouble stays below one, whereas Unity's float
        /// Range and value include it.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public class AssetBundle : Object
    {
        private readonly Dictionary<string, string> paths = new Dictionary<string, string>();
        private readonly Dictionary<string, string> types = new Dictionary<string, string>();
        private readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        /// <summary>Reads the bundle's list: one asset a line, its type, a space, its path; "#" starts a comment.</summary>
        public static AssetBundle LoadFromStream(Stream stream)
        {
            AssetBundle bundle = new AssetBundle();
            using StreamReader reader = new StreamReader(stream);
            for (string line = reader.ReadLine(); line != null; line = reader.ReadLine())
            {
                string[] parts = line.Trim().Split(new[] { ' ' }, 2);
                if (parts.Length < 2 || line.StartsWith("#")) continue;
                string path = parts[1];
                bundle.types[path] = parts[0];
                bundle.paths[Key(path)] = path;
                bundle.paths[Key(Path.GetFileName(path))] = path;
            }
            return bundle;
        }

        /// <summary>Finds an asset by its full path or its file name, in any case, with either
        /// slash. The same name gives the same object each time; a name the bundle lacks gives null.</summary>
        public T LoadAsset<T>(string name) where T : Object
        {
            if (!paths.TryGetValue(Key(name), out string path)) return null;
            if (!loaded.TryGetValue(path, out Object asset))
            {
                asset = (Object)Activator.CreateInstance(Type.GetType("UnityEngine." + types[path], true));
                asset.name = Path.GetFileNameWithoutExtension(path);
                loaded[path] = asset;
            }
            return asset as T;
        }

        private static string Key(string name) => name.Replace('\\', '/').ToLowerInvariant();
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        private static readonly Dictionary<object, Object> catalog = new Dictionary<object, Object>();

        /// <summary>Puts an asset in the catalog under its key, as the game's content does.</summary>
        public static void Register(object key, Object asset) => catalog[key] = asset;

        /// <summary>
        /// A key that was never registered gives a handle with a null result and no error, whereas
        /// Addressables fails the operation.
        /// </summary>
        public static AsyncOperationHandle<T> LoadAssetAsync<T>(object key) where T : Object =>
            new AsyncOperationHandle<T>(catalog.TryGetValue(key, out Object asset) ? asset as T : null);
    }

    public readonly struct AsyncOperationHandle<T>(T result)
    {
        public T Result { get; } = result;

        public T WaitForCompletion() => Result;
    }
}
