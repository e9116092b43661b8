// Stand-in for the Unity engine (UnityEngine): MonoBehaviour, time, coroutines, Invoke, the plain
// physics step and the player loop. Unity cannot run here; PlayerLoop's public members are
// stand-in only, for the host that plays Unity's part (finish the scene, step frames, send
// application messages).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool mAwoken, mStarted;

        public void Invoke(string methodName, float time) { PlayerLoop.AddInvoke(this, null, methodName, time); }
        public void CancelInvoke(string methodName) { PlayerLoop.sInvokes.RemoveAll(i => i.Item1 == this && i.Item3 == methodName); }

        public Coroutine StartCoroutine(IEnumerator routine) { return PlayerLoop.StartRoutine(this, routine, null); }

        public Coroutine StartCoroutine(string methodName)
        {
            return PlayerLoop.StartRoutine(this, (IEnumerator)PlayerLoop.Call(this, methodName), methodName);
        }

        public void StopCoroutine(IEnumerator routine) { PlayerLoop.StopRoutines(r => r.Owner == this && r.Body == routine); }
        public void StopCoroutine(string methodName) { PlayerLoop.StopRoutines(r => r.Owner == this && r.Name == methodName); }
        public void StopAllCoroutines() { PlayerLoop.StopRoutines(r => r.Owner == this); }
    }

    public class Coroutine
    {
        internal MonoBehaviour Owner;
        internal IEnumerator Body;
        internal string Name;
        internal object Wait;
        internal int Frame;
        internal double ResumeAt;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public static class Time
    {
        internal static double sTime;
        /// <summary>
        /// Always the frame's time, already advanced before FixedUpdate runs, where Unity returns
        /// Time.fixedTime when it is read inside FixedUpdate.
        /// </summary>
        public static float time { get { return (float)sTime; } }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1f;
    }

    /// <summary>Stand-in only: the parts of Unity's player loop the host drives.</summary>
    public static class PlayerLoop
    {
        /// <summary>
        /// Every frame here lasts exactly this long, so deltaTime is always FRAME_TIME times
        /// timeScale, unlike Unity, where the frame length varies with the machine.
        /// </summary>
        public const float FRAME_TIME = 1f / 60f;
        internal static int sFrame;
        static bool sBuilt;
        static double sFixedAccumulator;
        internal static readonly List<GameObject> sObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> sBehaviours = new List<MonoBehaviour>();
        static readonly List<Rigidbody> sBodies = new List<Rigidbody>();
        static readonly List<Collider> sColliders = new List<Collider>();
        static readonly List<Coroutine> sRoutines = new List<Coroutine>();
        internal static readonly List<Tuple<MonoBehaviour, GameObject, string, double>> sInvokes = new List<Tuple<MonoBehaviour, GameObject, string, double>>();
        static readonly Dictionary<Collider, HashSet<Collider>> sContacts = new Dictionary<Collider, HashSet<Collider>>();
        static readonly Dictionary<Tuple<Type, string>, MethodInfo> sMethods = new Dictionary<Tuple<Type, string>, MethodInfo>();

        /// <summary>Exceptions thrown by the game's callbacks, logged as Unity logs them.</summary>
        public static readonly List<string> Errors = new List<string>();

        /// <summary>Forgets every object and resets time, for a new scene.</summary>
        public static void Clear()
        {
            sBuilt = false;
            sFrame = 0;
            sFixedAccumulator = 0;
            Time.sTime = 0;
            Time.timeScale = 1f;
            AudioListener.pause = false;
            RenderTexture.active = null;
            RenderSettings.fogColor = RenderSettings.ambientEquatorColor = RenderSettings.ambientSkyColor = default(Color);
            sObjects.Clear(); sBehaviours.Clear(); sBodies.Clear(); sColliders.Clear(); sRoutines.Clear(); sInvokes.Clear(); sContacts.Clear();
            Errors.Clear();
        }

        /// <summary>The scene is built: every Awake, then every Start, as a loaded scene is woken.</summary>
        public static void FinishBuild()
        {
            sBuilt = true;
            foreach (var mb in sBehaviours.ToArray()) WakeOne(mb);
            RunStarts();
        }

        internal static void Register(Component c, bool wake = true)
        {
            if (c is MonoBehaviour) sBehaviours.Add((MonoBehaviour)c);
            if (c is Rigidbody) sBodies.Add((Rigidbody)c);
            if (c is Collider) sColliders.Add((Collider)c);
            if (wake && !(c is Transform)) Wake(c.gameObject);
        }

        internal static void Wake(GameObject root)
        {
            if (!sBuilt) return;
            foreach (var go in root.SelfAndDescendants().ToArray())
            {
                foreach (var mb in go.mComponents.OfType<MonoBehaviour>().ToArray()) WakeOne(mb);
            }
        }

        static void WakeOne(MonoBehaviour mb)
        {
            if (mb.mAwoken || !Live(mb)) return;
            mb.mAwoken = true;
            Call(mb, "Awake");
        }

        static bool Live(Component c) { return !c.mDestroyed && c.gameObject.activeInHierarchy && c.gameObject.InScene; }

        /// <summary>Runs one frame of FRAME_TIME seconds.</summary>
        public static void Frame()
        {
            sFrame++;
            Time.unscaledDeltaTime = FRAME_TIME;
            Time.deltaTime = FRAME_TIME * Time.timeScale;
            Time.sTime += Time.deltaTime;
            sFixedAccumulator += Time.deltaTime;
            while (sFixedAccumulator >= Time.fixedDeltaTime - 1e-6)
            {
                sFixedAccumulator -= Time.fixedDeltaTime;
                CallAll("FixedUpdate");
                PhysicsStep(Time.fixedDeltaTime);
            }
            RunStarts();
            CallAll("Update");
            foreach (var inv in sInvokes.Where(i => i.Item4 <= Time.sTime + 1e-6).OrderBy(i => i.Item4).ToArray())
            {
                sInvokes.Remove(inv);
                if (inv.Item1 != null) { if (!inv.Item1.mDestroyed) Call(inv.Item1, inv.Item3); }
                else if (!inv.Item2.mDestroyed) SendMessage(inv.Item2, inv.Item3, null);
            }
            foreach (var r in sRoutines.Where(r => !(r.Wait is WaitForEndOfFrame) && r.Frame < sFrame
                && (!(r.Wait is WaitForSeconds) || Time.sTime + 1e-6 >= r.ResumeAt)).ToArray()) Step(r);
            CallAll("LateUpdate");
            foreach (var r in sRoutines.Where(r => r.Wait is WaitForEndOfFrame).ToArray()) Step(r);
            Input.sMouseDown = false;
        }

        /// <summary>Sends a message by name to every behaviour, as Unity sends application messages.</summary>
        public static void SendMessageToAll(string methodName, object arg)
        {
            foreach (var mb in sBehaviours.Where(m => m.mAwoken && Live(m)).ToArray()) Call(mb, methodName, arg);
        }

        internal static void SendMessage(GameObject go, string methodName, object arg)
        {
            foreach (var mb in go.mComponents.OfType<MonoBehaviour>().ToArray()) Call(mb, methodName, arg);
        }

        static void RunStarts()
        {
            foreach (var mb in sBehaviours.Where(m => m.mAwoken && !m.mStarted && m.enabled && Live(m)).ToArray())
            {
                mb.mStarted = true;
                Call(mb, "Start");
            }
        }

        static void CallAll(string methodName)
        {
            foreach (var mb in sBehaviours.ToArray())
            {
                if (mb.mStarted && mb.enabled && Live(mb) && Method(mb.GetType(), methodName) != null) Call(mb, methodName);
            }
        }

        static MethodInfo Method(Type type, string name)
        {
            var key = Tuple.Create(type, name);
            MethodInfo m;
            if (sMethods.TryGetValue(key, out m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            }
            return sMethods[key] = m;
        }

        /// <summary>Calls a method by name, also non-public and inherited; missing methods are skipped.</summary>
        internal static object Call(object target, string name, object arg = null)
        {
            var m = Method(target.GetType(), name);
            if (m == null) return null;
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                LogError(e.InnerException);
                return null;
            }
        }

        static void LogError(Exception e)
        {
            Errors.Add(e.ToString());
            Debug.LogError(e.ToString());
        }

        internal static void AddInvoke(MonoBehaviour target, GameObject go, string name, float delay)
        {
            sInvokes.Add(Tuple.Create(target, go, name, Time.sTime + delay));
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator body, string name)
        {
            var r = new Coroutine { Owner = owner, Body = body, Name = name };
            // A null routine, as from a name that matches no method, starts nothing and logs no
            // error here, where Unity logs an error that the coroutine couldn't be started.
            if (body == null) return r;
            sRoutines.Add(r);
            Step(r);
            return r;
        }

        static void Step(Coroutine r)
        {
            if (!sRoutines.Contains(r)) return;
            if (r.Owner.mDestroyed) { sRoutines.Remove(r); return; }
            bool more;
            try { more = r.Body.MoveNext(); }
            catch (Exception e) { LogError(e); more = false; }
            if (!more) { sRoutines.Remove(r); return; }
            // Any yielded value other than the two wait classes, a nested Coroutine or IEnumerator
            // included, resumes on the next frame here, where Unity waits for a yielded coroutine
            // to finish first.
            r.Wait = r.Body.Current;
            r.Frame = sFrame;
            var wait = r.Wait as WaitForSeconds;
            if (wait != null) r.ResumeAt = Time.sTime + wait.Seconds;
        }

        internal static void StopRoutines(Func<Coroutine, bool> match) { sRoutines.RemoveAll(r => match(r)); }

        internal static void StopCoroutinesIn(GameObject root)
        {
            var gos = new HashSet<GameObject>(root.SelfAndDescendants());
            sRoutines.RemoveAll(r => gos.Contains(r.Owner.gameObject));
        }

        /// <summary>
        /// Moves non-kinematic bodies by their velocity, then sends OnTriggerEnter/OnCollisionEnter
        /// once when a body's box starts to overlap another enabled collider.
        /// </summary>
        static void PhysicsStep(float dt)
        {
            foreach (var body in sBodies.Where(Live).ToArray())
            {
                // Positions change only by velocity times dt, with no collision response, so
                // overlapping bodies pass through each other, unlike Unity's physics, which pushes
                // colliding bodies apart.
                if (!body.isKinematic) body.transform.position = body.transform.position + body.velocity * dt;
                foreach (var mine in body.gameObject.mComponents.OfType<Collider>().ToArray())
                {
                    HashSet<Collider> touching;
                    if (!sContacts.TryGetValue(mine, out touching)) sContacts[mine] = touching = new HashSet<Collider>();
                    if (!mine.enabled) { touching.Clear(); continue; }
                    Bounds a = mine.bounds;
                    foreach (var other in sColliders.ToArray())
                    {
                        if (other.gameObject == body.gameObject) continue;
                        bool overlap = other.enabled && Live(other) && Overlap(a, other.bounds);
                        // Only entering is reported: OnTriggerStay, OnTriggerExit, OnCollisionStay
                        // and OnCollisionExit are never sent here, though Unity sends them.
                        if (!overlap) { touching.Remove(other); continue; }
                        if (!touching.Add(other)) continue;
                        if (mine.isTrigger || other.isTrigger)
                        {
                            SendMessage(body.gameObject, "OnTriggerEnter", other);
                            SendMessage(other.gameObject, "OnTriggerEnter", mine);
                        }
                        else
                        {
                            SendMessage(body.gameObject, "OnCollisionEnter", new Collision(other));
                            SendMessage(other.gameObject, "OnCollisionEnter", new Collision(mine));
                        }
                    }
                }
            }
        }

        static bool Overlap(Bounds a, Bounds b)
        {
            Vector3 d = a.center - b.center, e = a.extents + b.extents;
            // Every collider is tested as its axis-aligned bounds box, whatever its real shape,
            // where Unity tests the actual collider shapes.
            return Math.Abs(d.x) < e.x && Math.Abs(d.y) < e.y && Math.Abs(d.z) < e.z;
        }
    }
}
