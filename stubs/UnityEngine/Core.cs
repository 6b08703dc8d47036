// Stand-in for the Unity engine's object model, frame loop, scenes and assets: a plain replacement
// that lets the game's scripts run outside Unity, not the engine. Engine is the stand-in's own host API.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool _destroyed;

        internal virtual bool IsDead
        {
            get { return _destroyed; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Gives only the name, whereas Unity's Object.ToString also appends the object's type in
        /// parentheses.
        /// </summary>
        public override string ToString()
        {
            return name;
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.IsDead;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Engine.Copy(original, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Engine.Copy(original, position, rotation);
        }

        public static void Destroy(Object obj)
        {
            if (obj)
            {
                Engine._pendingDestroys.Add(obj);
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Engine.Active<Component>().OfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.Active<Component>().OfType<T>().ToArray();
        }

        /// <summary>
        /// Marks the root of the target's hierarchy, so a child object keeps its whole tree across
        /// scene loads. Unity applies DontDestroyOnLoad only to root objects and warns otherwise.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var gameObject = target as GameObject ?? ((Component)target).gameObject;
            gameObject.Root._keep = true;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _active = true, _asset, _keep;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            Engine._objects.Add(this);
        }

        public Transform transform
        {
            get { return (Transform)_components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return _active; }
        }

        public bool activeInHierarchy
        {
            get { return _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        internal GameObject Root
        {
            get { return transform.parent == null ? this : transform.parent.gameObject.Root; }
        }

        internal bool InScene
        {
            get { return !_destroyed && !Root._asset; }
        }

        internal IEnumerable<GameObject> Tree()
        {
            yield return this;
            foreach (var child in transform._children.ToList())
            {
                foreach (var gameObject in child.gameObject.Tree())
                {
                    yield return gameObject;
                }
            }
        }

        /// <summary>
        /// A tag that is not defined simply gives false in this stub, unlike Unity, which reports
        /// an error for undefined tags.
        /// </summary>
        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public void SetActive(bool value)
        {
            if (_active == value)
            {
                return;
            }

            var tree = Tree().ToList();
            var before = tree.Select(g => g.activeInHierarchy).ToList();
            _active = value;
            if (!InScene || Engine._building)
            {
                return;
            }

            for (int i = 0; i < tree.Count; i++)
            {
                bool now = tree[i].activeInHierarchy;
                if (now == before[i])
                {
                    continue;
                }

                foreach (var component in tree[i]._components.ToList())
                {
                    if (now && !component._awoken)
                    {
                        Engine.Wake(component);
                    }
                    else if (component._awoken && component is Behaviour behaviour && behaviour.enabled)
                    {
                        Engine.Call(component, now ? "OnEnable" : "OnDisable");
                    }
                }
            }
        }

        public T AddComponent<T>() where T : Component
        {
            if (typeof(T) == typeof(RectTransform))
            {
                var rect = new RectTransform();
                rect.CopyPlacement(transform);
                foreach (var child in rect._children)
                {
                    child._parent = rect;
                }
                if (rect._parent != null)
                {
                    rect._parent._children[rect._parent._children.IndexOf(transform)] = rect;
                }
                _components[0] = rect;
                rect.gameObject = this;
                rect.name = name;
                return (T)(Component)rect;
            }

            var component = (Component)Activator.CreateInstance(typeof(T), true);
            Attach(component);
            if (!Engine._building && InScene && activeInHierarchy)
            {
                Engine.Wake(component);
            }
            return (T)component;
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            component.name = name;
            component._order = Engine._nextOrder++;
            _components.Add(component);
        }

        public T GetComponent<T>()
        {
            return _components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return _components.OfType<T>().ToArray();
        }

        /// <summary>
        /// Matches only the exact name, whereas Unity's GameObject.Find also accepts a hierarchy
        /// path separated by slashes.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Engine._objects.FirstOrDefault(g => g.name == name && g.InScene && g.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        internal bool _awoken, _started;
        internal long _order;

        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public string tag
        {
            get { return gameObject.tag; }
        }

        internal override bool IsDead
        {
            get { return _destroyed || gameObject._destroyed; }
        }

        public bool CompareTag(string tag)
        {
            return gameObject.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        /// <summary>
        /// Walks up every ancestor whether it is active or not, unlike Unity's default, which skips
        /// components on inactive objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var component = t.GetComponent<T>();
                if (component != null)
                {
                    return component;
                }
            }
            return default(T);
        }

        /// <summary>
        /// A message that no script receives is silently dropped here, whereas Unity's default
        /// RequireReceiver option logs an error.
        /// </summary>
        public void SendMessageUpwards(string methodName, object value)
        {
            for (var t = transform; t != null; t = t.parent)
            {
                Engine.Send(t, methodName, value);
            }
        }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                {
                    return;
                }
                _enabled = value;
                if (_awoken && gameObject.activeInHierarchy && gameObject.InScene)
                {
                    Engine.Call(this, value ? "OnEnable" : "OnDisable");
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return _enabled && gameObject.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time)
        {
            Engine._invokes.Add(new Engine.Invocation { Target = this, Method = methodName, Time = Time.time + time, Rate = -1 });
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine._invokes.Add(new Engine.Invocation { Target = this, Method = methodName, Time = Time.time + time, Rate = repeatRate });
        }
    }

    public class Transform : Component
    {
        internal Transform _parent;
        internal List<Transform> _children = new List<Transform>();
        internal Vector3 _localPosition;
        internal Quaternion _localRotation = Quaternion.identity;
        internal Vector3 _localScale = new Vector3(1, 1, 1);

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value); }
        }

        public int childCount
        {
            get { return _children.Count; }
        }

        public Transform GetChild(int index)
        {
            return _children[index];
        }

        public Vector3 localPosition
        {
            get { return _localPosition; }
            set { _localPosition = value; }
        }

        public Vector3 localScale
        {
            get { return _localScale; }
            set { _localScale = value; }
        }

        public Quaternion localRotation
        {
            get { return _localRotation; }
            set { _localRotation = value; }
        }

        public Vector3 lossyScale
        {
            get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
            set { _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 position
        {
            get { return _parent == null ? _localPosition : _parent.position + _parent.rotation * Vector3.Scale(_parent.lossyScale, _localPosition); }
            set
            {
                if (_parent == null)
                {
                    _localPosition = value;
                    return;
                }
                var local = Quaternion.Inverse(_parent.rotation) * (value - _parent.position);
                var scale = _parent.lossyScale;
                _localPosition = new Vector3(Divide(local.x, scale.x), Divide(local.y, scale.y), Divide(local.z, scale.z));
            }
        }

        private static float Divide(float value, float by)
        {
            return by == 0 ? 0 : value / by;
        }

        /// <summary>
        /// Keeps only the world position, while local rotation and scale stay as they were. Unity's
        /// SetParent also keeps world rotation and scale by default.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            var worldPosition = position;
            if (_parent != null)
            {
                _parent._children.Remove(this);
            }
            _parent = newParent;
            if (newParent != null)
            {
                newParent._children.Add(this);
            }
            position = worldPosition;
        }

        internal void CopyPlacement(Transform source)
        {
            _parent = source._parent;
            _children = source._children;
            _localPosition = source._localPosition;
            _localRotation = source._localRotation;
            _localScale = source._localScale;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public static class Time
    {
        internal static long _frame;

        /// <summary>
        /// Counts fixed 0.02 s frames advanced by Step rather than real time, so after 50 Step
        /// calls it reads 1.0. Unity measures the time that has actually elapsed.
        /// </summary>
        public static float time
        {
            get { return (float)(_frame * 0.02); }
        }

        public static float deltaTime
        {
            // Always 0.02, unlike Unity, where it follows each frame's real length.
            get { return 0.02f; }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            Object asset;
            if (!_assets.TryGetValue(path, out asset))
            {
                return null;
            }
            var gameObject = asset as GameObject;
            return asset as T ?? (gameObject != null ? gameObject.GetComponent<T>() : null);
        }

        public static void Add(string path, Object asset)
        {
            var gameObject = asset as GameObject;
            if (gameObject != null)
            {
                gameObject._asset = true;
                Engine._objects.Remove(gameObject);
            }
            _assets[path] = asset;
        }
    }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; }

        public static void LoadLevel(string name)
        {
            Engine._pendingScene = name;
        }

        /// <summary>
        /// Only prints the address to the console, whereas Unity opens it in the browser.
        /// </summary>
        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL " + url);
        }

        public static void Quit()
        {
            Engine.SendToAll("OnApplicationQuit");
            Engine.HasQuit = true;
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class RPC : Attribute
    {
    }

    public static class Engine
    {
        internal class Invocation
        {
            public MonoBehaviour Target;
            public string Method;
            public float Time;
            public float Rate;
        }

        internal static readonly List<GameObject> _objects = new List<GameObject>();
        internal static readonly List<Object> _pendingDestroys = new List<Object>();
        internal static readonly List<Invocation> _invokes = new List<Invocation>();
        private static readonly List<KeyValuePair<string, Action>> _scenes = new List<KeyValuePair<string, Action>>();
        private static readonly Dictionary<Tuple<Type, string>, MethodInfo> _methods = new Dictionary<Tuple<Type, string>, MethodInfo>();
        internal static string _pendingScene;
        internal static bool _building;
        internal static long _nextOrder;

        public static bool HasQuit { get; internal set; }

        public static void AddScene(string name, Action build)
        {
            _scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        /// <summary>
        /// Runs one frame of 0.02 s in Unity's order.
        /// </summary>
        public static void Step()
        {
            Time._frame++;
            foreach (var behaviour in Live())
            {
                if (!behaviour._started && IsLive(behaviour))
                {
                    behaviour._started = true;
                    Call(behaviour, "Start");
                }
            }
            Broadcast("FixedUpdate");
            Physics2D.Simulate(Time.deltaTime);
            Broadcast("Update");
            RunInvokes();
            EndOfFrame();
            Input.EndFrame();
        }

        public static void SendToAll(string message, object arg = null)
        {
            foreach (var component in Active<MonoBehaviour>())
            {
                if (component._awoken && !component.IsDead)
                {
                    Call(component, message, arg);
                }
            }
        }

        /// <summary>
        /// Forgets every object, scene, asset and the engine's and Photon's state, for a clean start.
        /// </summary>
        public static void Reset()
        {
            foreach (var gameObject in _objects)
            {
                gameObject._destroyed = true;
            }
            _objects.Clear();
            _pendingDestroys.Clear();
            _invokes.Clear();
            _scenes.Clear();
            Resources._assets.Clear();
            _pendingScene = null;
            HasQuit = false;
            Time._frame = 0;
            Application.loadedLevelName = null;
            Physics2D.Reset();
            Input.Reset();
            PlayerPrefs.Reset();
            PhotonNetwork.Reset();
        }

        internal static List<T> Active<T>() where T : Component
        {
            var result = new List<T>();
            foreach (var gameObject in _objects.ToList())
            {
                if (gameObject.InScene && gameObject.activeInHierarchy)
                {
                    result.AddRange(gameObject._components.OfType<T>());
                }
            }
            return result;
        }

        internal static void Send(Component target, string message, object arg)
        {
            foreach (var component in target.gameObject._components.OfType<MonoBehaviour>().ToList())
            {
                if (component._awoken && !component.IsDead)
                {
                    Call(component, message, arg);
                }
            }
        }

        internal static void Call(Component component, string message, object arg = null)
        {
            var type = component.GetType();
            var key = Tuple.Create(type, message);
            MethodInfo method;
            if (!_methods.TryGetValue(key, out method))
            {
                for (var t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length <= 1);
                }
                _methods[key] = method;
            }

            if (method == null)
            {
                return;
            }

            try
            {
                method.Invoke(component, method.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
        }

        internal static void Wake(Component component)
        {
            if (component._awoken || component.IsDead || !component.gameObject.activeInHierarchy)
            {
                return;
            }
            component._awoken = true;
            Call(component, "Awake");
            var behaviour = component as Behaviour;
            if (behaviour != null && behaviour.enabled && component.gameObject.activeInHierarchy)
            {
                Call(component, "OnEnable");
            }
        }

        private static void WakeAll(IEnumerable<GameObject> gameObjects)
        {
            foreach (var component in gameObjects.SelectMany(g => g._components).OrderBy(c => c._order).ToList())
            {
                if (component.gameObject.InScene)
                {
                    Wake(component);
                }
            }
        }

        private static bool IsLive(Behaviour behaviour)
        {
            return behaviour._awoken && !behaviour.IsDead && behaviour.enabled && behaviour.gameObject.activeInHierarchy && behaviour.gameObject.InScene;
        }

        private static List<MonoBehaviour> Live()
        {
            return Active<MonoBehaviour>().Where(IsLive).ToList();
        }

        private static void Broadcast(string message)
        {
            foreach (var behaviour in Live())
            {
                if (IsLive(behaviour))
                {
                    Call(behaviour, message);
                }
            }
        }

        private static void RunInvokes()
        {
            var due = _invokes.Where(i => i.Time <= Time.time + 0.0001f).OrderBy(i => i.Time).ToList();
            foreach (var invocation in due)
            {
                if (invocation.Rate < 0 || invocation.Target.IsDead)
                {
                    _invokes.Remove(invocation);
                }
                else
                {
                    invocation.Time += invocation.Rate;
                }

                if (!invocation.Target.IsDead && invocation.Target.gameObject.activeInHierarchy)
                {
                    Call(invocation.Target, invocation.Method);
                }
            }
        }

        private static void EndOfFrame()
        {
            DestroyPending();

            if (_pendingScene == null)
            {
                return;
            }

            var scene = _scenes.FindIndex(s => s.Key == _pendingScene);
            _pendingScene = null;
            foreach (var gameObject in _objects.ToList())
            {
                if (gameObject.transform.parent == null && !gameObject._keep && !gameObject._destroyed)
                {
                    DestroyNow(gameObject);
                }
            }
            DestroyPending();

            Application.loadedLevelName = _scenes[scene].Key;
            int first = _objects.Count;
            _building = true;
            try
            {
                _scenes[scene].Value();
            }
            finally
            {
                _building = false;
            }
            WakeAll(_objects.Skip(first).ToList());
            SendToAll("OnLevelWasLoaded", scene);
        }

        private static void DestroyPending()
        {
            while (_pendingDestroys.Count > 0)
            {
                var target = _pendingDestroys[0];
                _pendingDestroys.RemoveAt(0);
                var gameObject = target as GameObject;
                if (gameObject != null)
                {
                    DestroyNow(gameObject);
                }
                else if (!target.IsDead)
                {
                    var component = (Component)target;
                    CallDestroy(component);
                    component._destroyed = true;
                    component.gameObject._components.Remove(component);
                }
            }
        }

        private static void DestroyNow(GameObject gameObject)
        {
            if (gameObject._destroyed)
            {
                return;
            }
            var tree = gameObject.Tree().ToList();
            foreach (var component in tree.SelectMany(g => g._components).ToList())
            {
                CallDestroy(component);
            }
            foreach (var g in tree)
            {
                g._destroyed = true;
                _objects.Remove(g);
            }
            if (gameObject.transform._parent != null)
            {
                gameObject.transform._parent._children.Remove(gameObject.transform);
            }
        }

        private static void CallDestroy(Component component)
        {
            if (!component._awoken || component.IsDead)
            {
                return;
            }
            var behaviour = component as Behaviour;
            if (behaviour != null && behaviour.enabled && component.gameObject.activeInHierarchy)
            {
                Call(component, "OnDisable");
            }
            Call(component, "OnDestroy");
        }

        internal static T Copy<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = CopyTree(source, map);
            copy.name = source.name + "(Clone)";
            copy.transform._localPosition = position ?? source.transform.position;
            copy.transform._localRotation = rotation ?? source.transform.rotation;
            foreach (var pair in map)
            {
                if (pair.Key is Component)
                {
                    CopyFields((Component)pair.Key, (Component)pair.Value, map);
                }
            }
            if (!_building)
            {
                WakeAll(copy.Tree().ToList());
            }
            return (T)map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, _active = source._active };
            map[source] = copy;
            if (source.transform is RectTransform)
            {
                copy.AddComponent<RectTransform>();
            }
            copy.transform._localPosition = source.transform._localPosition;
            copy.transform._localRotation = source.transform._localRotation;
            copy.transform._localScale = source.transform._localScale;
            map[source.transform] = copy.transform;

            foreach (var component in source._components.Skip(1))
            {
                var clone = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.Attach(clone);
                map[component] = clone;
            }

            foreach (var child in source.transform._children)
            {
                var childCopy = CopyTree(child.gameObject, map).transform;
                childCopy._parent = copy.transform;
                copy.transform._children.Add(childCopy);
            }
            return copy;
        }

        /// <summary>
        /// Scripts get their public fields copied; the engine's own components copy all their settings.
        /// References into the copied tree point at the copies.
        /// </summary>
        private static void CopyFields(Component source, Component copy, Dictionary<Object, Object> map)
        {
            for (var type = source.GetType(); type != typeof(Transform) && type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            {
                bool engineType = type.Assembly == typeof(Engine).Assembly;
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Unity's Instantiate also copies private fields marked SerializeField and
                    // UnityEvent fields. Here scripts keep only their public fields, and
                    // UnityEvent fields are left uncopied.
                    if ((!engineType && !field.IsPublic) || typeof(Delegate).IsAssignableFrom(field.FieldType) || field.FieldType == typeof(Events.UnityEvent))
                    {
                        continue;
                    }

                    var value = field.GetValue(source);
                    Object mapped;
                    if (value is Object && map.TryGetValue((Object)value, out mapped))
                    {
                        value = mapped;
                    }
                    else if (value != null && field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        value = Activator.CreateInstance(field.FieldType, value);
                    }
                    field.SetValue(copy, value);
                }
            }
        }
    }
}
