// Stand-in for the Unity engine's object model and player loop (UnityEngine: Object, GameObject,
// Component, Transform, RectTransform, Behaviour, MonoBehaviour, Time, Application, Resources,
// PlayerPrefs, Screen, Input, Debug, LayerMask, the script attributes) and for
// UnityEngine.SceneManagement. Engine is the host's side: it runs one frame per Step() the way the
// engine's loop does, and it loads the scenes that the host registers as builders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>When set, scene loads, UI text changes and UI objects shown or hidden are printed.</summary>
        public static bool Verbose;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static bool building;
        internal static string pendingLoad;
        internal static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        private static float fixedTime;
        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        public static void Report(string line)
        {
            if (Verbose && !building) Console.WriteLine(line);
        }

        /// <summary>Runs one frame: Start, FixedUpdate with physics, Update, Invoke, coroutines,
        /// LateUpdate, end of frame, destroys and scene loads.</summary>
        public static void Step()
        {
            // Frame time is fixed here, not measured as Unity measures it. Each frame lasts
            // timeScale divided by targetFrameRate, or divided by 60 when no rate is set. For
            // example, with timeScale 1 and no rate, deltaTime is 1/60, and five frames advance
            // Time.time by about 0.083.
            Time.deltaTime = Time.timeScale / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
            Time.time += Time.deltaTime;
            RunStarts();
            var frameDelta = Time.deltaTime;
            fixedTime += frameDelta;
            while (fixedTime >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0)
            {
                fixedTime -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                CallAll("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
            }
            Time.deltaTime = frameDelta;
            CallAll("Update");
            RunInvokes();
            RunCoroutines();
            CallAll("LateUpdate");
            Input.touches = new Touch[0];
            FlushDestroys();
            foreach (var load in loads.ToArray()) load.Advance();
            if (pendingLoad != null)
            {
                var name = pendingLoad;
                pendingLoad = null;
                LoadNow(name);
            }
            // Prefs are written to the file at the end of any frame that changed one. Unity keeps
            // them until Save is called or the application quits.
            PlayerPrefs.Flush();
        }

        /// <summary>Host: the scene object of that name, shown or hidden.</summary>
        public static GameObject Find(string name)
        {
            return objects.FirstOrDefault(o => o.name == name);
        }

        /// <summary>Ends the program as quitting does (prefs are saved), then forgets every object,
        /// asset, scene, pref and timer, for a fresh start.</summary>
        public static void Reset()
        {
            PlayerPrefs.Flush();
            foreach (var go in objects.ToArray()) Kill(go);
            objects.Clear();
            pendingStart.Clear();
            invokes.Clear();
            coroutines.Clear();
            toDestroy.Clear();
            loads.Clear();
            pendingLoad = null;
            SceneManager.Clear();
            Resources.Clear();
            PlayerPrefs.Open(null);
            Input.touches = new Touch[0];
            Time.time = 0;
            Time.timeScale = 1;
            fixedTime = 0;
            Application.targetFrameRate = -1;
        }

        internal static void LoadNow(string name)
        {
            foreach (var go in objects.ToArray())
            {
                if (!go.dontDestroy && go.transform.parent == null) Kill(go);
            }
            invokes.RemoveAll(i => i.owner.IsDestroyed);
            coroutines.RemoveAll(c => c.owner.IsDestroyed);
            pendingStart.RemoveAll(m => m.IsDestroyed);
            var scene = SceneManager.Find(name);
            SceneManager.active = scene;
            Report("[scene] " + scene.name);
            building = true;
            var built = objects.Count;
            try
            {
                SceneManager.builders[scene.buildIndex].Value();
            }
            finally
            {
                building = false;
            }
            foreach (var go in objects.Skip(built).Where(o => o.transform.parent == null).ToArray())
            {
                Wake(go);
            }
        }

        internal static void Wake(GameObject go)
        {
            if (building || go.asset || !go.activeInHierarchy) return;
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (!mb.awoken)
                {
                    mb.awoken = true;
                    Call(mb, "Awake");
                }
                if (mb.enabled && !mb.isOn && go.activeInHierarchy && !mb.IsDestroyed) TurnOn(mb);
            }
            foreach (var child in go.transform.children.ToArray())
            {
                if (go.activeInHierarchy) Wake(child.gameObject);
            }
        }

        internal static void TurnOn(MonoBehaviour mb)
        {
            mb.isOn = true;
            if (!mb.started && !pendingStart.Contains(mb)) pendingStart.Add(mb);
            Call(mb, "OnEnable");
        }

        internal static void TurnOff(MonoBehaviour mb)
        {
            mb.isOn = false;
            // Disabling a script stops its coroutines in this stub, and RunCoroutines also drops
            // those of a script that is off. Unity stops coroutines only when the object is
            // deactivated or the script is destroyed, so a disabled script's coroutines keep
            // running there.
            coroutines.RemoveAll(c => c.owner == mb);
            Call(mb, "OnDisable");
        }

        internal static void Sleep(GameObject go)
        {
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (mb.isOn) TurnOff(mb);
            }
            foreach (var child in go.transform.children.ToArray()) Sleep(child.gameObject);
        }

        /// <summary>Destroys now: OnDisable, then OnDestroy, for the object and its children.</summary>
        internal static void Kill(GameObject go)
        {
            if (go.IsDestroyed) return;
            if (go.activeInHierarchy) Sleep(go);
            KillTree(go);
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
        }

        private static void KillTree(GameObject go)
        {
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (mb.awoken) Call(mb, "OnDestroy");
            }
            foreach (var child in go.transform.children.ToArray()) KillTree(child.gameObject);
            go.destroyed = true;
            foreach (var c in go.components) c.destroyed = true;
            objects.Remove(go);
        }

        internal static void FlushDestroys()
        {
            foreach (var obj in toDestroy.ToArray())
            {
                var go = obj as GameObject;
                if (go != null) Kill(go);
                var mb = obj as MonoBehaviour;
                if (mb != null && !mb.IsDestroyed)
                {
                    if (mb.isOn) TurnOff(mb);
                    if (mb.awoken) Call(mb, "OnDestroy");
                }
                var component = obj as Component;
                if (component != null)
                {
                    component.destroyed = true;
                    component.gameObject.components.Remove(component);
                }
            }
            toDestroy.Clear();
        }

        private static void RunStarts()
        {
            while (true)
            {
                var ready = pendingStart.Where(m => m.isOn && !m.IsDestroyed).ToList();
                if (ready.Count == 0) return;
                foreach (var mb in ready)
                {
                    pendingStart.Remove(mb);
                    if (mb.started || !mb.isOn) continue;
                    mb.started = true;
                    var routine = Call(mb, "Start") as IEnumerator;
                    if (routine != null) mb.StartCoroutine(routine);
                }
            }
        }

        private static void CallAll(string method)
        {
            foreach (var go in objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (mb.isOn && mb.started && !mb.IsDestroyed) Call(mb, method);
                }
            }
        }

        private static void RunInvokes()
        {
            foreach (var invocation in invokes.OrderBy(i => i.time).ToArray())
            {
                if (!invokes.Contains(invocation) || invocation.time > Time.time) continue;
                if (invocation.owner.IsDestroyed)
                {
                    invokes.Remove(invocation);
                    continue;
                }
                invokes.Remove(invocation);
                Call(invocation.owner, invocation.method);
            }
        }

        private static void RunCoroutines()
        {
            foreach (var routine in coroutines.ToArray())
            {
                if (!coroutines.Contains(routine)) continue;
                if (routine.owner.IsDestroyed || !routine.owner.isOn)
                {
                    coroutines.Remove(routine);
                    continue;
                }
                if (routine.Ready()) routine.Resume();
            }
        }

        internal static MethodInfo Method(Type type, string name)
        {
            var key = type.FullName + "." + name;
            MethodInfo method;
            if (!methods.TryGetValue(key, out method))
            {
                for (var t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod)
                        .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
                }
                methods[key] = method;
            }
            return method;
        }

        /// <summary>Calls a message method by name, as the engine does, passing arg when it takes one.</summary>
        internal static object Call(object target, string name, object arg = null)
        {
            var method = Method(target.GetType(), name);
            if (method == null) return null;
            try
            {
                return method.Invoke(target, method.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }

    internal class Invocation
    {
        public MonoBehaviour owner;
        public string method;
        public float time;
    }

#pragma warning disable CS0660, CS0661
    public class Object
    {
        internal bool destroyed;
        private string objectName;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        internal virtual bool IsDestroyed { get { return destroyed; } }

        public static bool operator ==(Object a, Object b)
        {
            var aNull = ReferenceEquals(a, null) || a.IsDestroyed;
            var bNull = ReferenceEquals(b, null) || b.IsDestroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.IsDestroyed; }

        public static void Destroy(Object obj)
        {
            if (obj && !Engine.toDestroy.Contains(obj)) Engine.toDestroy.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? ((Component)target).gameObject;
            go.dontDestroy = true;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = source.CloneTree(null, map);
            foreach (var pair in map) pair.Value.CopyFieldsFrom(pair.Key, map);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Engine.Wake(copy);
            return (T)map[original];
        }

        internal virtual void CopyFieldsFrom(Object source, Dictionary<Object, Object> map) { }

        public override string ToString() { return name; }
    }
#pragma warning restore CS0660, CS0661

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool dontDestroy;
        internal bool asset;
        public Transform transform { get; private set; }
        public string tag = "Untagged";
        public int layer;


        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Attach(transform);
            Engine.objects.Add(this);
            foreach (var type in types.Where(t => t != typeof(RectTransform))) AddComponent(type);
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (destroyed) throw new InvalidOperationException("The GameObject '" + name + "' has been destroyed but is still being accessed.");
            if (active == value) return;
            var was = activeInHierarchy;
            active = value;
            if (transform is RectTransform && !asset) Engine.Report((value ? "[shown] " : "[hidden] ") + name);
            if (was && !activeInHierarchy) Engine.Sleep(this);
            else if (!was && activeInHierarchy) Engine.Wake(this);
        }

        public bool CompareTag(string other) { return tag == other; }

        private void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(require.type) == null) AddComponent(require.type);
            }
            var component = (Component)Activator.CreateInstance(type);
            if (component is MonoBehaviour) Serialized(component);
            Attach(component);
            var mb = component as MonoBehaviour;
            if (mb != null && activeInHierarchy && !Engine.building && !asset)
            {
                mb.awoken = true;
                Engine.Call(mb, "Awake");
                if (mb.enabled && activeInHierarchy && !mb.isOn) Engine.TurnOn(mb);
            }
            return component;
        }

        /// <summary>As the engine's serializer does: serialized fields left null get an empty value,
        /// so a script's events, lists and strings are never null.</summary>
        private static void Serialized(object target)
        {
            for (var type = target.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var serialized = field.IsPublic ? !field.IsDefined(typeof(NonSerializedAttribute), false) : field.IsDefined(typeof(SerializeField), false);
                    var fieldType = field.FieldType;
                    if (!serialized || field.GetValue(target) != null || typeof(Object).IsAssignableFrom(fieldType) || fieldType.IsInterface) continue;
                    if (fieldType == typeof(string)) field.SetValue(target, string.Empty);
                    else if (fieldType.IsArray) field.SetValue(target, Array.CreateInstance(fieldType.GetElementType(), 0));
                    else if (fieldType.IsClass && fieldType.GetConstructor(Type.EmptyTypes) != null && !typeof(Delegate).IsAssignableFrom(fieldType))
                    {
                        field.SetValue(target, Activator.CreateInstance(fieldType));
                    }
                }
            }
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }

        /// <summary>
        /// Components on inactive children are included here. Unity's GetComponentsInChildren
        /// leaves them out unless includeInactive is passed.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            return GetComponents<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
        }

        internal T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        public void SendMessage(string methodName, object value = null)
        {
            if (destroyed) return;
            var received = false;
            foreach (var mb in components.OfType<MonoBehaviour>().ToArray())
            {
                if (Engine.Method(mb.GetType(), methodName) == null) continue;
                received = true;
                Engine.Call(mb, methodName, value);
            }
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>
        /// Only an exact name matches here. Unity's GameObject.Find also accepts a hierarchy path,
        /// with a parent name, a slash and a child name.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        public static GameObject FindWithTag(string tag)
        {
            return Engine.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
        }

        internal GameObject CloneTree(Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(name, transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            copy.active = active;
            copy.tag = tag;
            copy.layer = layer;
            map[this] = copy;
            map[transform] = copy.transform;
            foreach (var component in components.Where(c => !(c is Transform)))
            {
                var clone = (Component)Activator.CreateInstance(component.GetType());
                copy.Attach(clone);
                map[component] = clone;
            }
            copy.transform.SetParent(parent, false);
            foreach (var child in transform.children) child.gameObject.CloneTree(copy.transform, map);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        internal override bool IsDestroyed { get { return destroyed || gameObject == null || gameObject.destroyed; } }
        public bool CompareTag(string tag) { return gameObject.CompareTag(tag); }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public void SendMessage(string methodName, object value = null) { gameObject.SendMessage(methodName, value); }

        /// <summary>A copy takes every field of the original; references into the copied tree are
        /// pointed at their copies.</summary>
        internal override void CopyFieldsFrom(Object source, Dictionary<Object, Object> map)
        {
            for (var type = GetType(); type != typeof(Component); type = type.BaseType)
            {
                if (type == typeof(MonoBehaviour)) continue;
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Private fields without SerializeField are copied too. Unity's Instantiate
                    // copies only serialized fields and leaves the others at the values the new
                    // script's initializers give.
                    if (field.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    field.SetValue(this, Remap(field.GetValue(source), map));
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            var obj = value as Object;
            Object mapped;
            if (obj != null && map.TryGetValue(obj, out mapped)) return mapped;
            var array = value as Array;
            if (array != null && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
            {
                var copy = (Array)array.Clone();
                for (var i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            return value;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            var position = this.position;
            var rotation = this.rotation;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            if (worldPositionStays)
            {
                this.position = position;
                this.rotation = rotation;
            }
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public Vector3 lossyScale
        {
            get { return parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale); }
        }

        public Quaternion rotation
        {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.TransformPoint(localPosition); }
            set { localPosition = parent == null ? value : parent.InverseTransformPoint(value); }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Vector3 TransformPoint(Vector3 point)
        {
            return position + rotation * Vector3.Scale(lossyScale, point);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var scale = lossyScale;
            var local = Quaternion.Inverse(rotation) * (point - position);
            return new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
        }

        public void LookAt(Transform target) { LookAt(target.position); }

        public void LookAt(Vector3 worldPosition)
        {
            var direction = worldPosition - position;
            if (direction.magnitude > 1e-5f) rotation = Quaternion.LookRotation(direction);
        }

        internal override void CopyFieldsFrom(Object source, Dictionary<Object, Object> map)
        {
            var original = (Transform)source;
            localPosition = original.localPosition;
            localRotation = original.localRotation;
            localScale = original.localScale;
            var rect = this as RectTransform;
            if (rect != null) rect.CopyRect((RectTransform)original);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchorMin, anchorMax, offsetMin, offsetMax;

        /// <summary>
        /// The rect is always centred on the transform, as with a pivot of 0.5 on both axes, while
        /// Unity offsets it by the actual pivot. For example, a sizeDelta of 200 by 100 gives x
        /// -100, y -50, width 200 and height 100.
        /// </summary>
        public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        internal void CopyRect(RectTransform original)
        {
            sizeDelta = original.sizeDelta;
            anchorMin = original.anchorMin;
            anchorMax = original.anchorMax;
            offsetMin = original.offsetMin;
            offsetMax = original.offsetMax;
        }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                var mb = this as MonoBehaviour;
                if (mb == null || !mb.awoken || !gameObject.activeInHierarchy) return;
                if (value) Engine.TurnOn(mb);
                else Engine.TurnOff(mb);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, isOn;

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add(new Invocation { owner = this, method = methodName, time = Time.time + time });
        }

        public void CancelInvoke(string methodName)
        {
            Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
        }

        public void CancelInvoke()
        {
            Engine.invokes.RemoveAll(i => i.owner == this);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine((IEnumerator)Engine.Call(this, methodName));
        }

        /// <summary>Runs the routine at once up to its first yield, then on each frame.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            Engine.coroutines.Add(coroutine);
            coroutine.Resume();
            return coroutine;
        }
    }

    public class Coroutine
    {
        internal readonly MonoBehaviour owner;
        private readonly IEnumerator routine;
        private object waitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool Ready()
        {
            var seconds = waitFor as WaitForSeconds;
            if (seconds != null) return Time.time >= seconds.until;
            var operation = waitFor as AsyncOperation;
            return operation == null || operation.isDone;
        }

        internal void Resume()
        {
            if (!routine.MoveNext())
            {
                Engine.coroutines.Remove(this);
                return;
            }
            waitFor = routine.Current;
            var seconds = waitFor as WaitForSeconds;
            if (seconds != null) seconds.until = Time.time + seconds.seconds;
        }
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        internal float until;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string scene;
        public bool allowSceneActivation = true;
        public float progress { get; private set; }
        public bool isDone { get; private set; }

        /// <summary>Loading runs to exactly 0.9 and waits there until activation is allowed.</summary>
        internal void Advance()
        {
            if (progress < 0.9f)
            {
                // Progress climbs by 0.3 per frame whatever the scene holds: 0.3, then 0.6, then
                // 0.9 on the third frame, since 0.9 is at least 0.89. Activation can come on the
                // fourth frame at the earliest. Unity's progress follows the real loading work.
                progress = progress + 0.3f >= 0.89f ? 0.9f : progress + 0.3f;
                return;
            }
            if (!allowSceneActivation) return;
            Engine.loads.Remove(this);
            Engine.LoadNow(scene);
            progress = 1f;
            isDone = true;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static int loadedLevel { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex; } }

        public static void LoadLevel(int index)
        {
            Engine.pendingLoad = UnityEngine.SceneManagement.SceneManager.builders[index].Key;
        }
    }

    public static class Resources
    {
        private static readonly List<KeyValuePair<string, Object>> assets = new List<KeyValuePair<string, Object>>();

        /// <summary>Host: registers an asset under a folder. A GameObject becomes a prefab: inactive
        /// and outside every scene.</summary>
        public static void Add(string folder, Object asset)
        {
            var go = asset as GameObject;
            if (go != null) MakeAsset(go);
            assets.Add(new KeyValuePair<string, Object>(folder, asset));
        }

        private static void MakeAsset(GameObject go)
        {
            go.asset = true;
            Engine.objects.Remove(go);
            foreach (var child in go.transform.children) MakeAsset(child.gameObject);
        }

        internal static void Clear() { assets.Clear(); }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var found = new List<T>();
            foreach (var pair in assets.Where(a => a.Key == path))
            {
                var go = pair.Value as GameObject;
                var match = pair.Value as T ?? (go != null && typeof(Component).IsAssignableFrom(typeof(T)) ? go.GetComponent<T>() : null);
                if (match != null) found.Add(match);
            }
            return found.ToArray();
        }
    }

    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        private static string file;
        private static bool dirty;

        /// <summary>Host: names the file the prefs are kept in (null: memory only) and reads it.</summary>
        public static void Open(string path)
        {
            values.Clear();
            file = path;
            dirty = false;
            if (path == null || !File.Exists(path)) return;
            foreach (var line in File.ReadAllLines(path))
            {
                var parts = line.Split('\t');
                if (parts.Length == 2) values[Uri.UnescapeDataString(parts[0])] = Uri.UnescapeDataString(parts[1]);
            }
        }

        public static void Save()
        {
            dirty = false;
            if (file == null) return;
            File.WriteAllLines(file, values.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
        }

        internal static void Flush()
        {
            if (dirty) Save();
        }

        private static void Set(string key, string value)
        {
            values[key] = value;
            dirty = true;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string value;
            int result;
            // Values are stored as text with no type, so GetInt also reads a number saved with
            // SetString. In Unity, a key saved with another type gives the default.
            return values.TryGetValue(key, out value) && int.TryParse(value, out result) ? result : defaultValue;
        }

        public static void SetInt(string key, int value) { Set(key, value.ToString()); }

        public static string GetString(string key, string defaultValue = "")
        {
            string value;
            return values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetString(string key, string value) { Set(key, value); }
        public static bool HasKey(string key) { return values.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            dirty |= values.Remove(key);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 1080 by 1920 unless the host assigns other values. Unity
        /// reports the real display.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public TouchPhase phase;
        public Vector2 position;
        public Vector2 deltaPosition;
    }

    public static class Input
    {
        /// <summary>Host: the touches of the coming frame; cleared when the frame ends.</summary>
        public static Touch[] touches = new Touch[0];
        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public struct LayerMask
    {
        private static readonly List<string> layers = new List<string> { "Default" };
        public int value;

        public static int NameToLayer(string name)
        {
            // A name not yet known is added as a new layer and gets the next index. Unity returns
            // -1 for a layer that is not defined in the project.
            if (!layers.Contains(name)) layers.Add(name);
            return layers.IndexOf(name);
        }

        public static int GetMask(params string[] names)
        {
            return names.Aggregate(0, (mask, n) => mask | 1 << NameToLayer(n));
        }

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    public static class SceneManager
    {
        internal static readonly List<KeyValuePair<string, Action>> builders = new List<KeyValuePair<string, Action>>();
        internal static Scene active;

        /// <summary>Host: adds a scene to the build; its builder creates the scene's objects.</summary>
        public static void Register(string name, Action builder)
        {
            builders.Add(new KeyValuePair<string, Action>(name, builder));
        }

        internal static void Clear()
        {
            builders.Clear();
            active = new Scene();
        }

        internal static Scene Find(string name)
        {
            var index = builders.FindIndex(b => b.Key == name);
            // A scene missing from the build throws here. Unity's LoadScene and LoadSceneAsync log
            // an error instead.
            if (index < 0) throw new ArgumentException("Scene '" + name + "' is not in the build");
            return new Scene { name = name, buildIndex = index };
        }

        public static Scene GetActiveScene() { return active; }

        public static void LoadScene(string name)
        {
            Find(name);
            Engine.pendingLoad = name;
        }

        public static AsyncOperation LoadSceneAsync(string name)
        {
            Find(name);
            var operation = new AsyncOperation { scene = name };
            Engine.loads.Add(operation);
            return operation;
        }
    }
}
