// Stand-in for the engine's player loop (UnityEngine): the host part that a real engine runs
// behind the scripts. Plain: scenes and prefabs are built by the host's own code, frames are
// stepped on request, and script messages are found by name through reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> pendingDestroys = new List<Object>();
        static List<Action> queued = new List<Action>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        static int building;

        public static string SceneName { get; private set; }
        public static int FrameCount { get; private set; }

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        public static GameObject RegisterPrefab(GameObject prefab)
        {
            prefab.transform.SetParent(null);
            prefab.prefab = true;
            prefabs[prefab.name] = prefab;
            return prefab;
        }

        internal static Object LoadPrefab(string name)
        {
            GameObject prefab;
            return prefabs.TryGetValue(name, out prefab) ? prefab : null;
        }

        // Builds with Awake held back, so that prefabs and whole scenes are made before any script runs.
        public static void Build(Action build)
        {
            building++;
            try
            {
                build();
            }
            finally
            {
                building--;
            }
        }

        /// <summary>
        /// Swaps the scene at once, where Unity's SceneManager.LoadScene finishes only at the next
        /// frame. Objects built here get Awake only after the whole scene exists.
        /// </summary>
        public static void LoadScene(string name)
        {
            foreach (GameObject go in SceneObjects())
            {
                if (!go.transform.root.gameObject.dontDestroyOnLoad)
                    DestroyNow(go);
            }
            objects.RemoveAll(go => go.destroyed);
            SceneName = name;
            int first = objects.Count;
            Build(scenes[name]);
            foreach (GameObject go in objects.GetRange(first, objects.Count - first))
            {
                if (go.transform.parent == null && !go.IsPrefab)
                    AwakeTree(go);
            }
        }

        public static void Queue(Action action)
        {
            queued.Add(action);
        }

        /// <summary>
        /// Each frame here lasts exactly Time.deltaTime and gets one FixedUpdate. Unity advances
        /// time by the real elapsed time and runs FixedUpdate zero or more times per frame on its
        /// own fixed step.
        /// </summary>
        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                FrameCount++;
                Time.time += Time.deltaTime;
                Input.BeginFrame();
                List<Action> actions = queued;
                queued = new List<Action>();
                foreach (Action action in actions)
                {
                    Guard(action);
                }
                foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>())
                {
                    if (!b.started && b.awoken && b.isActiveAndEnabled && !b.IsDestroyed)
                    {
                        b.started = true;
                        Call(b, "Start", null);
                    }
                }
                Message("FixedUpdate");
                Message("Update");
                RunCoroutines();
                Message("LateUpdate");
                foreach (Object obj in pendingDestroys.ToArray())
                {
                    DestroyNow(obj);
                }
                pendingDestroys.Clear();
                objects.RemoveAll(go => go.destroyed);
            }
        }

        public static void Press(KeyCode key) { Input.Press(key); }
        public static void Hold(KeyCode key) { Input.Hold(key); }
        public static void Release(KeyCode key) { Input.Release(key); }
        public static void SetAxis(string name, float value) { Input.axes[name] = value; }
        public static void SetMouse(Vector3 position) { Input.mousePosition = position; }

        public static void Reset()
        {
            foreach (GameObject go in objects)
                DestroyNow(go);
            objects.Clear();
            scenes.Clear();
            prefabs.Clear();
            coroutines.Clear();
            pendingDestroys.Clear();
            queued.Clear();
            building = 0;
            SceneName = null;
            FrameCount = 0;
            Time.time = 0;
            Time.deltaTime = 0.02f;
            Input.Reset();
            PlayerPrefs.DeleteAll();
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && !go.IsPrefab)
                    yield return go;
            }
        }

        static void Message(string name)
        {
            foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>())
            {
                if (b.started && b.isActiveAndEnabled && !b.IsDestroyed)
                    Call(b, name, null);
            }
        }

        static MethodInfo FindMethod(Type type, string name)
        {
            Dictionary<string, MethodInfo> cache;
            if (!methods.TryGetValue(type, out cache))
                methods[type] = cache = new Dictionary<string, MethodInfo>();
            MethodInfo found;
            if (cache.TryGetValue(name, out found))
                return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1)
                    {
                        found = m;
                        break;
                    }
                }
            }
            cache[name] = found;
            return found;
        }

        internal static void Call(Component c, string name, object arg)
        {
            MethodInfo m = FindMethod(c.GetType(), name);
            if (m == null)
                return;
            object[] args = m.GetParameters().Length == 0 ? null : new object[] { arg };
            Guard(() =>
            {
                object result = m.Invoke(c, args);
                if (result is IEnumerator && c is MonoBehaviour)
                    ((MonoBehaviour)c).StartCoroutine((IEnumerator)result);
            });
        }

        static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null)
                    e = e.InnerException;
                Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
            }
        }

        internal static void AwakeAdded(Component c)
        {
            if (building == 0 && c is MonoBehaviour && c.gameObject.activeInHierarchy && !c.gameObject.IsPrefab)
                Awake((MonoBehaviour)c);
        }

        internal static void AwakeTree(GameObject go)
        {
            if (building > 0 || go.IsPrefab || !go.activeInHierarchy)
                return;
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour)
                    Awake((MonoBehaviour)c);
            }
            foreach (Transform child in go.transform)
            {
                AwakeTree(child.gameObject);
            }
        }

        /// <summary>
        /// Sends Awake alone, whereas Unity follows Awake with OnEnable for an enabled script.
        /// </summary>
        static void Awake(MonoBehaviour b)
        {
            if (b.awoken)
                return;
            b.awoken = true;
            Call(b, "Awake", null);
        }

        internal static void Destroy(Object obj)
        {
            if (obj != null && !pendingDestroys.Contains(obj))
                pendingDestroys.Add(obj);
        }

        /// <summary>
        /// Marks the object, its children and their components destroyed without sending OnDisable
        /// or OnDestroy, which Unity sends to each script it destroys.
        /// </summary>
        static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.destroyed)
                return;
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Component c = (Component)obj;
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            foreach (Transform child in go.transform)
            {
                DestroyNow(child.gameObject);
            }
            go.destroyed = true;
            foreach (Component c in go.components)
            {
                c.destroyed = true;
            }
            if (go.transform.parent != null)
                go.transform.parent.children.Remove(go.transform);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines)
            {
                if (co.owner == (object)owner)
                    co.done = true;
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done)
                    continue;
                if (co.owner.IsDestroyed || !co.owner.gameObject.activeInHierarchy)
                {
                    co.done = true;
                    continue;
                }
                if (FrameCount < co.resumeFrame || Time.time < co.resumeTime - 1e-4f)
                    continue;
                Advance(co);
            }
            coroutines.RemoveAll(co => co.done);
        }

        /// <summary>
        /// Only WaitForSeconds delays by time. Any other yielded value resumes on the next frame,
        /// even a nested IEnumerator, Coroutine, WaitForEndOfFrame or WaitForFixedUpdate, whereas
        /// Unity waits for a nested coroutine to finish and resumes the other two at their own
        /// points in the frame.
        /// </summary>
        static void Advance(Coroutine co)
        {
            bool more = false;
            Guard(() => { more = co.routine.MoveNext(); });
            if (!more)
            {
                co.done = true;
                return;
            }
            WaitForSeconds wait = co.routine.Current as WaitForSeconds;
            co.resumeFrame = FrameCount + 1;
            co.resumeTime = wait == null ? 0 : Time.time + wait.seconds;
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Action<GameObject> beforeAwake)
        {
            return Clone(original, position, rotation, beforeAwake);
        }

        /// <summary>
        /// Anything that is neither a GameObject nor a Component, such as a ScriptableObject, is
        /// handed back as is rather than copied, as Unity's Instantiate would copy it.
        /// </summary>
        internal static T Clone<T>(T original, Vector3? position, Quaternion? rotation, Action<GameObject> beforeAwake) where T : Object
        {
            if (!(original is GameObject) && !(original is Component))
                return original;
            GameObject source = original is Component ? ((Component)(Object)original).gameObject : (GameObject)(Object)original;
            Dictionary<object, object> map = new Dictionary<object, object>();
            GameObject copy = null;
            Build(() =>
            {
                copy = CopyTree(source, map);
                foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
                {
                    if (pair.Key is Component && !(pair.Key is Transform))
                        CopyFields(pair.Key, pair.Value, map);
                }
                copy.name = source.name + "(Clone)";
                if (position.HasValue)
                {
                    copy.transform.position = position.Value;
                    copy.transform.rotation = rotation.Value;
                }
            });
            if (beforeAwake != null)
                beforeAwake(copy);
            AwakeTree(copy);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(source.name, source.transform is RectTransform ? new Type[] { typeof(RectTransform) } : new Type[0]);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.activeSelf_ = source.activeSelf_;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed)
                    continue;
                Component cc = copy.AddComponent(c.GetType());
                map[c] = cc;
            }
            foreach (Transform child in source.transform)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        /// <summary>
        /// Copies only public fields, so private fields marked SerializeField keep their defaults
        /// in the clone, unlike Unity's Instantiate, which copies every serialized field.
        /// </summary>
        static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            for (Type t = source.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsInitOnly)
                        f.SetValue(target, CopyValue(f.GetValue(source), map));
                }
            }
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value is Delegate || value.GetType().IsValueType)
                return value;
            if (value is Object)
            {
                object mapped;
                return map.TryGetValue(value, out mapped) ? mapped : value;
            }
            if (value is Array)
            {
                Array array = (Array)((Array)value).Clone();
                for (int i = 0; i < array.Length; i++)
                {
                    array.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return array;
            }
            if (value.GetType().IsDefined(typeof(SerializableAttribute), false))
            {
                object copy = Activator.CreateInstance(value.GetType(), true);
                CopyFields(value, copy, map);
                return copy;
            }
            return value;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type type)
        {
        }
    }
}
