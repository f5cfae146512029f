// Stand-in for the Unity engine: the object world, messages, coroutines, invokes and the player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>Plays frames in the order of Unity's player loop over one static world.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static int frame;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static void Reset()
        {
            foreach (GameObject go in objects.ToList()) go.MarkDestroyed();
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear();
            frame = 0;
            Time.Reset(); Input.Reset(); GUI.drawn.Clear();
            Screen.width = 1920; Screen.height = 1080;
            Application.quitCalled = false; Application.openedURL = null;
            AudioSettings.dspTime = 0;
            RenderTexture.active = null;
            SceneManager.Reset();
        }

        /// <summary>
        /// Unlike Unity's player loop there is no FixedUpdate, physics step or rendering, and
        /// deltaTime is the given step times timeScale, never capped.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            frame++;
            Input.BeginFrame();
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            AudioSettings.dspTime += deltaTime;
            foreach (Behaviour b in Live())
            {
                if (b.started || !b.isActiveAndEnabled) continue;
                b.started = true;
                Send(b, "Start");
            }
            Play("Update");
            foreach (Coroutine c in coroutines.ToList())
                if (c.Ready) c.Step();
            coroutines.RemoveAll(c => c.done);
            foreach (Invocation i in invokes.ToList())
            {
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (Time.time < i.time) continue;
                if (i.repeat > 0) i.time += i.repeat; else invokes.Remove(i);
                Send(i.owner, i.method);
            }
            Play("LateUpdate");
            GUI.drawn.Clear();
            Play("OnGUI");
            SceneManager.LoadPending();
        }

        static IEnumerable<Behaviour> Live() => behaviours.ToList().Where(b => !b.destroyed);

        static void Play(string message)
        {
            foreach (Behaviour b in Live())
                if (b.started && b.isActiveAndEnabled) Send(b, message);
        }

        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            methods[(type, name)] = found;
            return found;
        }

        /// <summary>Calls the message found by name, private ones included; returns what it returned.</summary>
        internal static object Send(object target, string name, object arg = null)
        {
            MethodInfo m = Method(target.GetType(), name);
            if (m == null) return null;
            // Unity logs an exception thrown by a message and goes on with the frame; this stub
            // rethrows it with its original stack, so the rest of the frame does not run.
            try { return m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
        }
    }

    internal class Invocation
    {
        public MonoBehaviour owner;
        public string method;
        public float time, repeat;
    }

    public class Object
    {
        internal bool destroyed;
        string objectName;

        public virtual string name { get => objectName; set => objectName = value; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Unity delays destruction to the end of the frame and sends OnDestroy; this stub destroys
        /// at once without OnDestroy, so the object equals null right after the call.
        /// </summary>
        public static void Destroy(Object o)
        {
            if (o is GameObject go) go.Destroy();
            else if (o is Component c) c.Remove();
            else if (!(o is null)) o.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object o)
        {
            GameObject go = o is Component c ? c.gameObject : o as GameObject;
            if (go != null) go.transform.root.gameObject.keep = true;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keep;
        public bool activeSelf { get; private set; } = true;
        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy) Activation(activeInHierarchy);
        }

        void Activation(bool on)
        {
            foreach (Behaviour b in components.OfType<Behaviour>().ToList())
            {
                if (on) b.Wake();
                else if (b.enabled) Engine.Send(b, "OnDisable");
            }
            if (!on) Engine.coroutines.ForEach(c => { if (c.owner.gameObject == this) c.done = true; });
            foreach (Transform child in transform.children.ToList())
                if (child.gameObject.activeSelf) child.gameObject.Activation(on);
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null) AddComponent(r.type);
            Component c = (Component)Activator.CreateInstance(type, true);
            if (c is RectTransform rt)
            {
                rt.Adopt(transform);
                c.gameObject = this;
                components[0] = rt;
                return rt;
            }
            Attach(c);
            if (c is Behaviour b)
            {
                Engine.behaviours.Add(b);
                if (activeInHierarchy) b.Wake();
            }
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>(GetComponents<T>());
            foreach (Transform child in transform.children)
                if (child.gameObject.activeSelf) found.AddRange(child.gameObject.GetComponentsInChildren<T>());
            return found.ToArray();
        }

        public void SendMessage(string methodName, object value = null)
        {
            // Unity's default SendMessage logs an error when no component has the method; this
            // stub skips them silently.
            if (destroyed || !activeInHierarchy) return;
            foreach (Component c in components.ToList()) Engine.Send(c, methodName, value);
        }

        internal void Destroy()
        {
            if (destroyed) return;
            SetActive(false);
            transform.parent?.children.Remove(transform);
            MarkDestroyed();
        }

        internal void MarkDestroyed()
        {
            destroyed = true;
            Engine.objects.Remove(this);
            foreach (Component c in components)
            {
                c.destroyed = true;
                if (c is Behaviour b) Engine.behaviours.Remove(b);
            }
            foreach (Transform child in transform.children.ToList()) child.gameObject.MarkDestroyed();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal void Remove()
        {
            if (destroyed) return;
            if (this is Behaviour b && b.isActiveAndEnabled) Engine.Send(b, "OnDisable");
            gameObject.components.Remove(this);
            if (this is Behaviour be) Engine.behaviours.Remove(be);
            destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        internal bool awoken, started;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (awoken && gameObject.activeInHierarchy) Engine.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled => isEnabled && !destroyed && gameObject.activeInHierarchy;

        internal void Wake()
        {
            if (!awoken) { awoken = true; Engine.Send(this, "Awake"); }
            if (isEnabled && !destroyed) Engine.Send(this, "OnEnable");
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this };
            // Unity logs an error when a coroutine is started on an inactive object; this stub
            // returns a finished one silently.
            if (!gameObject.activeInHierarchy) { c.done = true; return c; }
            c.stack.Push(routine);
            Engine.coroutines.Add(c);
            c.Step();
            return c;
        }

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            Coroutine c = StartCoroutine((IEnumerator)Engine.Send(this, methodName, value));
            c.method = methodName;
            return c;
        }

        public void StopCoroutine(string methodName) =>
            Engine.coroutines.ForEach(c => { if (c.owner == this && c.method == methodName) c.done = true; });

        public void Invoke(string methodName, float time) =>
            Engine.invokes.Add(new Invocation { owner = this, method = methodName, time = Time.time + time });

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.invokes.Add(new Invocation { owner = this, method = methodName, time = Time.time + time, repeat = repeatRate });
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>A running coroutine: a stack of iterators, resumed by the player loop.</summary>
    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string method;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        object waitingFor;
        float resumeAt;
        int yieldedIn;

        internal bool Ready
        {
            get
            {
                if (done || owner.destroyed || !owner.gameObject.activeInHierarchy) { done = true; return false; }
                if (yieldedIn == Engine.frame) return false;
                if (waitingFor is WaitForSeconds) return Time.time >= resumeAt;
                if (waitingFor is Coroutine c) return c.done;
                return true;
            }
        }

        internal void Step()
        {
            while (stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                if (!top.MoveNext()) { stack.Pop(); continue; }
                waitingFor = top.Current;
                if (waitingFor is IEnumerator nested) { stack.Push(nested); continue; }
                if (waitingFor is WaitForSeconds w) resumeAt = Time.time + w.seconds;
                yieldedIn = Engine.frame;
                return;
            }
            done = true;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }
}
