// Stand-in for the Unity engine, which is not rebuilt here: the members the game's scripts use, and
// the host's side that runs them (Host: the frame loop, level loading). It keeps Unity's order of
// messages (Awake, OnEnable, Start, Update, OnDisable), coroutines, transforms and a flat ground.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        public string name;
        internal bool destroyed;

        // As in Unity, a destroyed object tests false and equals null.
        public static implicit operator bool(Object o) { return (object)o != null && !o.destroyed; }
        public static bool operator ==(Object a, Object b) { return !a && !b || ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return base.Equals(o); }
        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>
        /// Only GameObjects are destroyed here, and at once; a Component passed in is ignored.
        /// Unity also destroys components, and it defers destruction until after the current
        /// frame's update.
        /// </summary>
        public static void Destroy(Object obj) {
            (obj as GameObject)?.Kill();
        }

        public static void DontDestroyOnLoad(Object target) {
            (target as GameObject ?? ((Component)target).gameObject).keepOnLoad = true;
        }

        /// <summary>
        /// The components of that type on objects active in the hierarchy, in an array of that type.
        /// </summary>
        public static Object[] FindObjectsOfType(Type type) {
            var found = Host.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).Where(type.IsInstanceOfType).ToArray();
            var result = (Object[])Array.CreateInstance(type, found.Length);
            Array.Copy(found, result, found.Length);
            return result;
        }

        public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }
    }

    public class GameObject : Object {
        internal List<Component> components = new List<Component>();
        internal bool keepOnLoad;
        public Transform transform { get; private set; }
        public bool activeSelf { get; private set; }

        public GameObject() : this("New Game Object") {
        }

        public GameObject(string name) {
            this.name = name;
            activeSelf = true;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Host.objects.Add(this);
        }

        public GameObject gameObject { get { return this; } }

        public bool activeInHierarchy {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value) {
            if (activeSelf != value) {
                activeSelf = value;
                Refresh();
            }
        }

        public T AddComponent<T>() where T : Component, new() {
            var component = new T { gameObject = this };
            components.Add(component);
            Refresh();
            return component;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        /// <summary>
        /// Calls the method of that name on each behaviour of an active object, with the value when the
        /// method takes one: how NGUI's clicks and presses and physics' triggers arrive.
        /// </summary>
        public void SendMessage(string methodName, object value = null) {
            // A message that no behaviour implements is dropped silently here. Unity, by default,
            // logs an error when a message has no receiver.
            if (activeInHierarchy) {
                foreach (var behaviour in components.OfType<MonoBehaviour>().ToArray()) {
                    behaviour.Call(methodName, value);
                }
            }
        }

        // Awake on first becoming active in the hierarchy, then OnEnable; OnDisable only after OnEnable.
        internal void Refresh() {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToArray()) {
                if (activeInHierarchy && !behaviour.isEnabled) {
                    if (!behaviour.isAwake) {
                        behaviour.isAwake = true;
                        behaviour.Call("Awake");
                    }
                    if (activeInHierarchy) {
                        behaviour.isEnabled = true;
                        behaviour.Call("OnEnable");
                    }
                }
                else if (!activeInHierarchy && behaviour.isEnabled) {
                    behaviour.isEnabled = false;
                    behaviour.Call("OnDisable");
                }
            }
            foreach (var child in transform.children.ToArray()) {
                child.gameObject.Refresh();
            }
        }

        /// <summary>
        /// No OnDestroy is called on the behaviours here, unlike Unity, which calls it on each one.
        /// </summary>
        internal void Kill() {
            if (destroyed) {
                return;
            }
            SetActive(false);
            destroyed = true;
            foreach (var child in transform.children.ToArray()) {
                child.gameObject.Kill();
            }
            foreach (var component in components) {
                component.destroyed = true;
            }
            transform.parent?.children.Remove(transform);
            Host.objects.Remove(this);
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    public class MonoBehaviour : Component {
        internal bool isAwake, isEnabled, isStarted;

        /// <summary>
        /// Behaviours have no separate enabled switch here, so this only reflects whether the
        /// object was active at the last refresh. Unity also checks the component's own enabled
        /// flag.
        /// </summary>
        public bool isActiveAndEnabled { get { return isEnabled; } }

        /// <summary>
        /// Runs the routine to its first yield now, then on later frames until it ends or its object
        /// is destroyed.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) {
            var coroutine = new Host.Coroutine { owner = this, routine = routine };
            if (Host.Step(coroutine)) {
                Host.coroutines.Add(coroutine);
            }
        }

        internal void Call(string methodName, object value = null) {
            var method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null) {
                method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new[] { value }, null);
            }
        }
    }

    public class Transform : Component {
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        // As in Unity, a new parent keeps the child's world position and rotation.
        public Transform parent {
            get { return parentTransform; }
            set {
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = worldPosition;
                rotation = worldRotation;
                gameObject.Refresh();
            }
        }

        public Vector3 position {
            get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
            set { localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
        }

        public Quaternion rotation {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }

        public Vector3 localEulerAngles {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public void Rotate(Vector3 axis, float angle) {
            localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
        }

        // Turns the forward axis to the point and keeps the roll upright (worldUp is Vector3.up here).
        public void LookAt(Vector3 worldPosition, Vector3 worldUp) {
            rotation = Quaternion.LookRotation(worldPosition - position);
        }
    }

    public struct Vector3 {
        public float x, y, z;

        public Vector3(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
        public static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }
        public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
        public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }

        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
        public Vector3 normalized { get { return this * (1f / magnitude); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

        public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
        public static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
    }

    public struct Vector2 {
        public float x, y;

        public Vector2(float x, float y) {
            this.x = x;
            this.y = y;
        }
    }

    public struct Quaternion {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w) {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        public static Quaternion AngleAxis(float angle, Vector3 axis) {
            double half = angle * Mathf.Deg2Rad / 2;
            Vector3 v = axis.normalized * (float)Math.Sin(half);
            return new Quaternion(v.x, v.y, v.z, (float)Math.Cos(half));
        }

        // Unity's order: z around forward, then x around right, then y around up.
        public static Quaternion Euler(Vector3 euler) {
            return AngleAxis(euler.y, Vector3.up) * AngleAxis(euler.x, Vector3.right) * AngleAxis(euler.z, Vector3.forward);
        }

        public static Quaternion LookRotation(Vector3 forward) {
            Vector3 f = forward.normalized;
            return Euler(new Vector3(Degrees(Math.Asin(-f.y)), Degrees(Math.Atan2(f.x, f.z)), 0f));
        }

        public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

        // Each angle in 0..360, as Unity gives them.
        public Vector3 eulerAngles {
            get {
                Vector3 f = this * Vector3.forward, r = this * Vector3.right, u = this * Vector3.up;
                return new Vector3(Degrees(Math.Asin(-f.y)), Degrees(Math.Atan2(f.x, f.z)), Degrees(Math.Atan2(r.y, u.y)));
            }
        }

        static float Degrees(double radians) {
            float degrees = (float)(radians * Mathf.Rad2Deg) % 360f;
            return degrees < 0f ? degrees + 360f : degrees;
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
                a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public static Vector3 operator *(Quaternion q, Vector3 v) {
            Vector3 u = new Vector3(q.x, q.y, q.z);
            Vector3 t = Vector3.Cross(u, v) * 2f;
            return v + t * q.w + Vector3.Cross(u, t);
        }
    }

    public static class Mathf {
        public const float Deg2Rad = (float)(Math.PI / 180);
        public const float Rad2Deg = (float)(180 / Math.PI);

        public static float Abs(float f) { return Math.Abs(f); }

        // Unity's order of tests: it does not throw when min > max.
        public static float Clamp(float value, float min, float max) {
            if (value < min) {
                value = min;
            }
            else if (value > max) {
                value = max;
            }
            return value;
        }

        public static float MoveTowards(float current, float target, float maxDelta) {
            if (Math.Abs(target - current) <= maxDelta) {
                return target;
            }
            return current + Math.Sign(target - current) * maxDelta;
        }
    }

    public static class Random {
        static System.Random random = new System.Random();

        public static int Range(int min, int max) { return random.Next(min, max); }
        /// <summary>
        /// Never returns max here. Unity's float Range includes max.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
    }

    public static class Time {
        internal static float frameTime;
        public static float timeScale = 1f;
        public static float deltaTime { get { return frameTime * timeScale; } }
    }

    public struct RaycastHit {
        public Vector3 point;
    }

    public static class Physics {
        /// <summary>
        /// The stand-in world's ground is a flat plane at height 0.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) {
            Vector3 d = direction.normalized;
            float distance = d.y < 0f ? origin.y / -d.y : -1f;
            hitInfo = new RaycastHit { point = origin + d * distance };
            return distance >= 0f && distance <= maxDistance;
        }
    }

    public static class Resources {
        /// <summary>
        /// One AudioClip per file in the folder Resources/path beside the build, named after the file.
        /// </summary>
        public static Object[] LoadAll(string path) {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (!Directory.Exists(folder)) {
                return new Object[0];
            }
            return Directory.GetFiles(folder).OrderBy(f => f).Select(f => new AudioClip { name = Path.GetFileNameWithoutExtension(f) }).ToArray();
        }
    }

    public class AsyncOperation {
        public bool isDone { get; internal set; }
    }

    public class WaitForSeconds {
        internal float seconds;

        public WaitForSeconds(float seconds) {
            this.seconds = seconds;
        }
    }

    public static class Application {
        /// <summary>
        /// The whole load happens at the start of the next Host.Frame, and isDone turns true then.
        /// Unity spreads a load over frames.
        /// </summary>
        public static AsyncOperation LoadLevelAsync(string name) {
            Host.loadingLevel = name;
            Host.loadingOperation = new AsyncOperation();
            return Host.loadingOperation;
        }
    }

    /// <summary>
    /// The host's side of the engine: the program builds a level, then runs frames.
    /// </summary>
    public static class Host {
        internal class Coroutine {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public float wait;
            public AsyncOperation operation;
        }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static string loadingLevel;
        internal static AsyncOperation loadingOperation;

        /// <summary>
        /// How each level is built, by name: Application.LoadLevelAsync calls it.
        /// </summary>
        public static Dictionary<string, Action> levels = new Dictionary<string, Action>();

        /// <summary>
        /// One frame: a pending level load, then Start where it is due, Update, and the coroutines.
        /// </summary>
        public static void Frame(float seconds) {
            Time.frameTime = seconds;
            if (loadingLevel != null) {
                string level = loadingLevel;
                loadingLevel = null;
                foreach (var root in objects.Where(o => o.transform.parent == null && !o.keepOnLoad).ToArray()) {
                    root.Kill();
                }
                levels[level]();
                loadingOperation.isDone = true;
            }
            var running = coroutines.ToArray();
            var behaviours = objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.isEnabled).ToArray();
            foreach (var behaviour in behaviours.Where(b => !b.isStarted && b.isEnabled)) {
                behaviour.isStarted = true;
                behaviour.Call("Start");
            }
            foreach (var behaviour in behaviours.Where(b => b.isEnabled)) {
                behaviour.Call("Update");
            }
            foreach (var coroutine in running) {
                if (!coroutine.owner) {
                    coroutines.Remove(coroutine);
                }
                else if ((coroutine.wait -= Time.deltaTime) <= 0f && (coroutine.operation == null || coroutine.operation.isDone) && !Step(coroutine)) {
                    coroutines.Remove(coroutine);
                }
            }
        }

        /// <summary>
        /// Destroys every object, those kept on load too: a new start of the program.
        /// </summary>
        public static void Clear() {
            foreach (var root in objects.Where(o => o.transform.parent == null).ToArray()) {
                root.Kill();
            }
            coroutines.Clear();
            loadingLevel = null;
        }

        internal static bool Step(Coroutine coroutine) {
            if (!coroutine.routine.MoveNext()) {
                return false;
            }
            var wait = coroutine.routine.Current as WaitForSeconds;
            coroutine.wait = wait != null ? wait.seconds : 0f;
            coroutine.operation = coroutine.routine.Current as AsyncOperation;
            return true;
        }
    }

    public static class PlayerPrefs {
        static Dictionary<string, int> values = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) {
            int value;
            return values.TryGetValue(key, out value) ? value : defaultValue;
        }

        /// <summary>
        /// Values live only in memory and are lost when the program ends. Unity writes them to
        /// persistent storage.
        /// </summary>
        public static void SetInt(string key, int value) { values[key] = value; }
    }

    public static class Input {
        /// <summary>
        /// The device's tilt, set by the host.
        /// </summary>
        public static Vector3 acceleration { get; set; }
    }

    public static class Screen {
        public static int sleepTimeout;
    }

    public static class SleepTimeout {
        public const int NeverSleep = -1;
    }

    public static class Debug {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("warning: " + message); }
    }

    public class AudioClip : Object {
    }

    public class Sprite : Object {
    }

    public class Animator : Component {
        public float speed = 1f;
    }

    public class Collider : Component {
    }

    /// <summary>
    /// The speaker's stand-in: a sound that starts prints its clip's name unless muted.
    /// </summary>
    public class AudioSource : Component {
        public AudioClip clip;
        public bool loop, mute;
        public float pitch = 1f, volume = 1f;
        public bool isPlaying { get; private set; }

        public void Play() {
            isPlaying = true;
            Sound(clip);
        }

        public void Stop() { isPlaying = false; }

        public void PlayOneShot(AudioClip oneShot) { Sound(oneShot); }

        void Sound(AudioClip sound) {
            if (!mute && sound) {
                Console.WriteLine("sound: " + sound.name);
            }
        }
    }

    public class HeaderAttribute : Attribute {
        public HeaderAttribute(string header) {
        }
    }

    public class RangeAttribute : Attribute {
        public RangeAttribute(float min, float max) {
        }
    }

    public class HideInInspector : Attribute {
    }

    public class RequireComponent : Attribute {
        public RequireComponent(Type type) {
        }
    }

    public class AddComponentMenu : Attribute {
        public AddComponentMenu(string menuName) {
        }
    }
}

namespace UnityEngine.EventSystems {
    public class PointerEventData {
    }

    public interface IPointerDownHandler {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler {
        void OnPointerUp(PointerEventData eventData);
    }
}
