// Stand-in for the Unity engine's player loop: keeps the live objects, sends the messages the engine
// sends (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnApplicationPause, the 2D physics
// messages), runs coroutines on scaled time, destroys at the end of the frame and loads scenes. The
// host drives it frame by frame. Not the real engine: only what the game's scripts rely on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly List<Tuple<double, Object>> delayed = new List<Tuple<double, Object>>();
        static List<Action> later = new List<Action>();
        static readonly Dictionary<Tuple<Type, string>, MethodInfo> methods = new Dictionary<Tuple<Type, string>, MethodInfo>();
        static List<GameObject> building;
        static double physicsTime;

        internal static bool assetMode;
        internal static double time;
        internal static int frame;

        /// <summary>Exceptions thrown by the scripts, as the engine logs them.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        /// <summary>Builds prefabs: objects made inside get no messages and stay out of the scene.</summary>
        public static T Asset<T>(Func<T> build)
        {
            bool was = assetMode;
            assetMode = true;
            try { return build(); } finally { assetMode = was; }
        }

        /// <summary>Runs an action at the start of the next frame (how outside services answer).</summary>
        internal static void Later(Action action) { later.Add(action); }

        /// <summary>
        /// A full-screen outside dialog (an ad, the store's purchase): at the start of the next frame the
        /// app goes to the background, whileAway runs, the app comes back, then back runs. No frame runs
        /// in between, as none does while a device's app is in the background.
        /// </summary>
        internal static void InBackground(Action back, Action whileAway = null)
        {
            Later(() =>
            {
                ApplicationPause(true);
                whileAway?.Invoke();
                ApplicationPause(false);
                back();
            });
        }

        /// <summary>Runs frames of the given length until the given game-independent time has passed.</summary>
        public static void Run(float seconds, float frameLength = 1f / 60f)
        {
            int n = Math.Max(1, (int)Math.Round(seconds / frameLength));
            for (int i = 0; i < n; i++) Frame(frameLength);
        }

        /// <summary>One frame: physics steps, Start, Update, coroutines, LateUpdate, end-of-frame work.</summary>
        public static void Frame(float dt)
        {
            frame++;
            Time.deltaTime = dt * Time.timeScale;
            time += Time.deltaTime;
            Input.BeginFrame();
            List<Action> due = later;
            later = new List<Action>();
            foreach (Action a in due) Guard(a);
            RunStarts();
            physicsTime += Time.deltaTime;
            // Unity caps how much time one frame may catch up on with Time.maximumDeltaTime, but
            // this loop has no cap: it runs as many fixed steps as the frame's scaled time holds,
            // so a long frame gives that many FixedUpdate calls.
            while (physicsTime >= Time.fixedDeltaTime - 1e-6)
            {
                physicsTime -= Time.fixedDeltaTime;
                float keep = Time.deltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
                Time.deltaTime = keep;
                RunStarts();
            }
            Broadcast("Update");
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.done) continue;
                if (!Alive(c.owner) || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
                if (c.resumeTime >= 0 ? time >= c.resumeTime - 1e-6 : frame > c.resumeAfterFrame) Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
            Broadcast("LateUpdate");
            EndOfFrame();
            Input.EndFrame();
        }

        /// <summary>Sends OnApplicationPause to every live script, as the device's pause/resume does.</summary>
        public static void ApplicationPause(bool paused)
        {
            foreach (MonoBehaviour mb in Behaviours()) if (Alive(mb) && mb.gameObject.activeInHierarchy) Send(mb, "OnApplicationPause", paused);
        }

        /// <summary>Forgets every object, scene, asset, saved cache and service state (for a fresh start).</summary>
        public static void Reset()
        {
            objects.Clear(); components.Clear(); coroutines.Clear(); doomed.Clear(); delayed.Clear(); later.Clear();
            Errors.Clear();
            building = null; assetMode = false; time = 0; frame = 0; physicsTime = 0;
            Time.timeScale = 1f; Time.deltaTime = 0;
            Input.Reset();
            Resources.assets.Clear();
            SceneManagement.SceneManager.ResetStandIn();
            PlayerPrefs.ResetStandIn();
            Application.ResetStandIn();
            Social.ResetStandIn();
            Physics2D.contacts.Clear();
            AudioListener.volume = 1f;
            Handheld.vibrations = 0;
            Random.InitState(0);
            GoogleMobileAds.Api.MobileAds.ResetStandIn();
            Purchasing.UnityPurchasing.ResetStandIn();
            Firebase.Analytics.FirebaseAnalytics.ResetStandIn();
            SocialConnector.SocialConnector.ResetStandIn();
            global::UniLocalNotification.ResetStandIn();
            global::AppLovin.ResetStandIn();
        }

        internal static void Register(GameObject go)
        {
            if (go.isAsset) return;
            objects.Add(go);
            if (building == null) return;
            building.Add(go);
            go.dormant = true;
        }

        internal static void Register(Component c)
        {
            if (!c.gameObject.isAsset) components.Add(c);
        }

        static bool Dormant(GameObject go) { return go.isAsset || go.dormant; }

        internal static IEnumerable<T> Live<T>() where T : Object
        {
            foreach (Component c in components.ToList())
                if (c is T t && !c.destroyed && c.gameObject.activeInHierarchy) yield return t;
        }

        static IEnumerable<MonoBehaviour> Behaviours() { return components.OfType<MonoBehaviour>().ToList(); }

        static bool Doomed(Component c)
        {
            if (doomed.Contains(c)) return true;
            for (Transform t = c.transform; t != null; t = t.parent) if (t.gameObject.pendingDestroy) return true;
            return false;
        }

        internal static bool Alive(Component c) { return !Object.IsNull(c) && !Doomed(c); }

        internal static List<GameObject> ActiveSubtree(GameObject go)
        {
            var list = new List<GameObject>();
            if (go.activeInHierarchy) Walk(go.transform, list);
            return list;
        }

        static void Walk(Transform t, List<GameObject> list)
        {
            if (!t.gameObject.activeSelf) return;
            list.Add(t.gameObject);
            foreach (Transform c in t.children.ToList()) Walk(c, list);
        }

        internal static void Activate(GameObject go)
        {
            if (Dormant(go)) return;
            foreach (GameObject o in ActiveSubtree(go))
                foreach (Component c in o.components.ToList())
                    if (o.activeInHierarchy) Awaken(c);
        }

        internal static void Awaken(Component c)
        {
            if (!(c is MonoBehaviour mb) || Dormant(c.gameObject) || mb.destroyed) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabled && mb.gameObject.activeInHierarchy && !Doomed(mb)) Send(mb, "OnEnable");
        }

        internal static void Deactivate(List<GameObject> wasActive)
        {
            foreach (GameObject o in wasActive)
            {
                if (Dormant(o)) continue;
                foreach (Component c in o.components.ToList())
                    if (c is MonoBehaviour mb && mb.awoken && mb.enabled) Send(mb, "OnDisable");
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b is MonoBehaviour mb && mb.awoken && !Dormant(b.gameObject) && b.gameObject.activeInHierarchy)
                Send(mb, b.enabled ? "OnEnable" : "OnDisable");
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.started || !mb.awoken || !mb.enabled || !Alive(mb) || !mb.gameObject.activeInHierarchy) continue;
                mb.started = true;
                Send(mb, "Start");
            }
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (Method(mb.GetType(), message, 0) == null) continue;
                if (mb.started && mb.enabled && Alive(mb) && mb.gameObject.activeInHierarchy) Send(mb, message);
            }
        }

        static MethodInfo Method(Type type, string name, int args)
        {
            var key = Tuple.Create(type, name);
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args);
            methods[key] = found;
            return found;
        }

        /// <summary>Calls a script's message method by name, private ones too, as the engine does.</summary>
        internal static void Send(MonoBehaviour mb, string message, object arg = null)
        {
            MethodInfo m = Method(mb.GetType(), message, arg == null ? 0 : 1);
            if (m == null) return;
            try
            {
                object r = m.Invoke(mb, arg == null ? null : new[] { arg });
                if (r is IEnumerator routine) StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
        }

        internal static void Guard(Action a)
        {
            try { a(); }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
            catch (Exception e) { LogException(e); }
        }

        internal static void LogException(Exception e)
        {
            Errors.Add(e);
            Console.Error.WriteLine(e);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext()) { c.done = true; return; }
            }
            catch (Exception e) { LogException(e); c.done = true; return; }
            // Only WaitForSeconds is handled apart here. Any other yielded value, such as a nested
            // IEnumerator, a WaitForEndOfFrame or a WaitForFixedUpdate, resumes the routine on the
            // next frame after Update. Unity instead waits for the nested routine to finish, or
            // for the point in the frame that the instruction names.
            if (c.routine.Current is WaitForSeconds w) c.resumeTime = time + w.seconds;
            else { c.resumeTime = -1; c.resumeAfterFrame = frame; }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (Object.IsNull(obj)) return;
            if (t > 0f) { delayed.Add(Tuple.Create(time + t, obj)); return; }
            if (obj is GameObject go) go.pendingDestroy = true;
            if (!doomed.Contains(obj)) doomed.Add(obj);
        }

        static void EndOfFrame()
        {
            foreach (var d in delayed.Where(d => d.Item1 <= time + 1e-6).ToList())
            {
                delayed.Remove(d);
                ScheduleDestroy(d.Item2, 0f);
            }
            foreach (Object o in doomed.ToList()) DestroyNow(o);
            doomed.Clear();
            SceneManagement.SceneManager.LoadPending();
        }

        /// <summary>
        /// Destroying here sends no OnDisable or OnDestroy to the scripts it removes, unlike Unity,
        /// which calls both before the object goes. It only drops the object from the engine's
        /// lists and marks it destroyed.
        /// </summary>
        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            // Lists are searched by reference: destroyed objects compare equal to each other.
            if (o is GameObject go)
            {
                foreach (Transform c in go.transform.children.ToList()) DestroyNow(c.gameObject);
                foreach (Component c in go.components) Forget(components, c);
                if (go.transform.parent != null) Forget(go.transform.parent.children, go.transform);
                Forget(objects, go);
            }
            else if (o is Component c)
            {
                Forget(c.gameObject.components, c);
                Forget(components, c);
            }
            o.destroyed = true;
        }

        internal static void Forget<T>(List<T> list, T item) where T : Object
        {
            item.destroyed = true;
            list.RemoveAll(x => ReferenceEquals(x, item));
        }

        /// <summary>Destroys the scene's objects (all but those kept by DontDestroyOnLoad) and builds the next.</summary>
        internal static void Rebuild(Action build)
        {
            foreach (GameObject go in objects.ToList())
                if (!go.destroyed && go.transform.parent == null && !go.persistent) DestroyNow(go);
            building = new List<GameObject>();
            List<GameObject> built = building;
            try { build(); } finally { building = null; }
            foreach (GameObject go in built) go.dormant = false;
            foreach (GameObject go in built)
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (Component c in go.components.ToList()) Awaken(c);
        }

        internal static T Clone<T>(T original, Transform parent, bool worldSpace, Tuple<Vector3, Quaternion> pose) where T : Object
        {
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) throw new ArgumentException("Instantiate needs a GameObject or a Component");
            var map = new Dictionary<Object, Object>();
            List<GameObject> outer = building;
            var made = new List<GameObject>();
            building = made;
            GameObject copy;
            try
            {
                copy = CopyTree(src, map);
                copy.name = src.name + "(Clone)";
                foreach (var pair in map)
                    if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
                if (parent != null) copy.transform.SetParent(parent, worldSpace);
                if (pose != null)
                {
                    copy.transform.position = pose.Item1;
                    copy.transform.rotation = pose.Item2;
                }
            }
            finally { building = outer; }
            if (outer != null) outer.AddRange(made);
            else
            {
                foreach (GameObject go in made) go.dormant = false;
                Activate(copy);
            }
            return original is GameObject ? (T)(Object)copy : (T)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag };
            if (src.transform is RectTransform) go.AddComponent(typeof(RectTransform));
            if (!src.activeSelf) go.SetActive(false);
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (Component c in src.components)
                if (!(c is Transform)) map[c] = go.AddComponent(c.GetType());
            foreach (Transform child in src.transform.children)
                CopyTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        /// <summary>
        /// The game's scripts keep their public and [SerializeField] fields, as the engine serialises
        /// them; the engine's own components keep all their state. References into the copied
        /// hierarchy point at the copies.
        /// </summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool engine = from.GetType().Assembly == typeof(Engine).Assembly;
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    // A public field marked [NonSerialized] is still copied here, and so are
                    // fields of types Unity cannot serialise. Unity's Instantiate leaves such
                    // fields as the new script's own initialisers set them.
                    if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
            if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list && v.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object e in list) copy.Add(Remap(e, map));
                return copy;
            }
            if (v is IDictionary dict && v.GetType().IsGenericType)
            {
                var copy = (IDictionary)Activator.CreateInstance(v.GetType());
                // Unity does not serialise dictionaries, so its clones get none of the source's
                // entries. Here the entries are copied, keys and values as they are, without
                // pointing them at the copies.
                foreach (DictionaryEntry e in dict) copy[e.Key] = e.Value;
                return copy;
            }
            // Values that are not Unity objects, arrays, generic lists or dictionaries pass
            // through as the same reference. So a clone shares a [Serializable] class instance
            // with its source, where Unity's Instantiate gives the clone its own copy.
            return v;
        }
    }
}
