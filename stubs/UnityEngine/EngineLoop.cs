// Stand-in for the game engine's player loop, written for this project: it sends the engine messages
// (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy) in the engine's order,
// runs coroutines and the plain physics step, and keeps game time. It is not the engine. The start
// (host/) and the tests drive it: a fixed frame step, a tap, and a scene built in code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public const float FrameStep = 0.02f;
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static bool loading;
        private static bool tapPending;

        /// <summary>Exceptions thrown by game code; the engine logs them and goes on, tests read them.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        /// <summary>Objects created until EndScene are not woken, as while a scene file is read.</summary>
        public static void BeginScene()
        {
            loading = true;
        }

        public static void EndScene()
        {
            loading = false;
            foreach (var go in GameObject.all.ToList())
            {
                if (!go.destroyed && go.activeInHierarchy) WakeObject(go);
            }
        }

        internal static void Register(Component c)
        {
            if (c is Behaviour b) behaviours.Add(b);
            Physics.Register(c);
        }

        internal static void Wake(Component c)
        {
            if (loading || !(c is Behaviour b)) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Send(b, "OnEnable");
        }

        internal static void WakeObject(GameObject go)
        {
            foreach (var c in go.components.ToList())
            {
                if (!c.destroyed && go.activeInHierarchy) Wake(c);
            }
        }

        /// <summary>Sends OnEnable/Awake or OnDisable down a subtree whose activeInHierarchy changed.</summary>
        internal static void HierarchyActiveChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (loading || now == wasActive) return;
            foreach (var obj in Subtree(go))
            {
                if (now)
                {
                    WakeObject(obj);
                }
                else
                {
                    foreach (var b in obj.components.OfType<Behaviour>().ToList())
                    {
                        if (b.awoken && b.enabled) Send(b, "OnDisable");
                    }
                    Coroutines.StopAll(obj);
                }
            }
        }

        internal static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (var child in go.transform.children.ToList())
            {
                if (!child.gameObject.activeSelf) continue;
                foreach (var g in Subtree(child.gameObject)) yield return g;
            }
        }

        private static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            }
            methods[(type, name)] = m;
            return m;
        }

        /// <summary>Calls an engine message by name, if the script has it; an exception is logged, as the engine does.</summary>
        public static void Send(Component target, string message, object argument = null)
        {
            var m = Find(target.GetType(), message);
            if (m == null) return;
            try
            {
                var result = m.Invoke(target, m.GetParameters().Length == 1 ? new[] { argument } : null);
                if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
        }

        internal static void Report(Exception e)
        {
            Errors.Add(e);
            Console.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        private static IEnumerable<Behaviour> Live()
        {
            return behaviours.ToList().Where(b => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy);
        }

        private static void RunStarts()
        {
            foreach (var b in Live())
            {
                if (b.started || !b.awoken) continue;
                b.started = true;
                Send(b, "Start");
            }
        }

        /// <summary>One frame: starts, fixed update, physics, update, coroutines, late update, end of frame, destroys.</summary>
        public static void Frame()
        {
            Time.frameCount++;
            Time.time = (float)(Time.frameCount * (double)FrameStep);
            Input.mouseDown = tapPending;
            tapPending = false;
            RunStarts();
            foreach (var b in Live())
            {
                if (b.started) Send(b, "FixedUpdate");
            }
            // Exactly one FixedUpdate pass and one physics step run per frame here, whatever
            // fixedDeltaTime is, whereas Unity runs as many fixed steps as the elapsed time needs,
            // possibly none.
            if (Physics.autoSimulation) Physics.Simulate(Time.fixedDeltaTime);
            RunStarts();
            foreach (var b in Live())
            {
                if (b.started) Send(b, "Update");
            }
            Coroutines.Resume(Coroutines.Phase.Update);
            foreach (var b in Live())
            {
                if (b.started) Send(b, "LateUpdate");
            }
            Coroutines.Resume(Coroutines.Phase.EndOfFrame);
            Input.mouseDown = false;
            var doomed = pendingDestroy.ToList();
            pendingDestroy.Clear();
            foreach (var obj in doomed) DestroyNow(obj);
        }

        public static void Run(float seconds)
        {
            int frames = Mathf.RoundToInt(seconds / FrameStep);
            for (int i = 0; i < frames; i++) Frame();
        }

        /// <summary>A tap on the middle of the screen, seen by the next frame.</summary>
        public static void Tap()
        {
            tapPending = true;
        }

        internal static void DestroyNow(Object obj)
        {
            // Only GameObjects are destroyed: a component in pendingDestroy is dropped from the
            // queue untouched, whereas Unity's Destroy on a component removes that component.
            if (!(obj is GameObject go) || go == null) return;
            foreach (var child in go.transform.children.ToList()) DestroyNow(child.gameObject);
            foreach (var c in go.components.ToList()) DestroyComponent(c, go.activeInHierarchy);
            go.transform.parent?.children.Remove(go.transform);
            go.destroyed = true;
            GameObject.all.Remove(go);
        }

        private static void DestroyComponent(Component c, bool active)
        {
            if (c is Behaviour b)
            {
                if (active && b.awoken && b.enabled) Send(b, "OnDisable");
                if (b.awoken) Send(b, "OnDestroy");
                behaviours.Remove(b);
                if (b is MonoBehaviour mb) Coroutines.StopAll(mb);
            }
            Physics.Unregister(c);
            c.destroyed = true;
        }

        /// <summary>Destroys every object at once and puts time back to zero (for tests).</summary>
        public static void Reset()
        {
            foreach (var go in GameObject.all.Where(g => g.transform.parent == null).ToList()) DestroyNow(go);
            GameObject.all.Clear();
            behaviours.Clear();
            pendingDestroy.Clear();
            Coroutines.Clear();
            Physics.Clear();
            Errors.Clear();
            Time.frameCount = 0;
            Time.time = 0;
            tapPending = false;
            loading = false;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
        /// <summary>
        /// Always the fixed frame step here; Unity's deltaTime is the measured time of the last
        /// frame.
        /// </summary>
        public static float deltaTime => EngineLoop.FrameStep;
        public static float fixedDeltaTime = EngineLoop.FrameStep;
    }

    public static class Input
    {
        internal static bool mouseDown;
        /// <summary>
        /// Always the middle of the screen here; Unity reports where the pointer actually is.
        /// </summary>
        public static Vector3 mousePosition => new Vector3(Screen.width / 2f, Screen.height / 2f, 0);

        public static bool GetMouseButtonDown(int button)
        {
            // Only button 0 can read true, and only in the frame after Tap; in Unity buttons 1 and
            // 2 report real presses too.
            return button == 0 && mouseDown;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed, writable sizes here; Unity's Screen.width and height are read-only properties
        /// giving the real display size.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting => !predicate();
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingOn;
        internal float resumeTime;
        internal int resumeFrame;
        internal Coroutines.Phase phase;
        internal bool done;
    }

    internal static class Coroutines
    {
        internal enum Phase { Update, EndOfFrame }

        private static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            running.Add(c);
            Step(c);
            return c;
        }

        /// <summary>Runs the routine until it yields something it must wait for.</summary>
        private static void Step(Coroutine c)
        {
            while (!c.done)
            {
                var top = c.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    EngineLoop.Report(e);
                    Finish(c);
                    return;
                }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0)
                    {
                        Finish(c);
                        return;
                    }
                    continue;
                }
                if (top is CustomYieldInstruction)
                {
                    Wait(c, null, Phase.Update, Time.frameCount + 1);
                    return;
                }
                object y = top.Current;
                switch (y)
                {
                    case WaitForSeconds w:
                        c.resumeTime = Time.time + w.seconds;
                        Wait(c, w, Phase.Update, Time.frameCount + 1);
                        return;
                    case WaitForEndOfFrame _:
                        Wait(c, y, Phase.EndOfFrame, Time.frameCount);
                        return;
                    case IEnumerator nested:
                        c.stack.Push(nested);
                        continue;
                    // This also takes a yielded Coroutine, so waiting on one lasts a single frame,
                    // whereas Unity waits until that coroutine finishes.
                    default:
                        Wait(c, null, Phase.Update, Time.frameCount + 1);
                        return;
                }
            }
        }

        private static void Wait(Coroutine c, object on, Phase phase, int frame)
        {
            c.waitingOn = on;
            c.phase = phase;
            c.resumeFrame = frame;
        }

        private static void Finish(Coroutine c)
        {
            c.done = true;
            running.Remove(c);
        }

        internal static void Resume(Phase phase)
        {
            foreach (var c in running.ToList())
            {
                if (c.done || c.phase != phase || c.resumeFrame > Time.frameCount) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
                {
                    Finish(c);
                    continue;
                }
                if (c.waitingOn is WaitForSeconds && Time.time < c.resumeTime - 0.0001f) continue;
                Step(c);
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var c in running.Where(c => c.owner == (object)owner).ToList()) Finish(c);
        }

        internal static void StopAll(GameObject go)
        {
            foreach (var c in running.Where(c => c.owner.gameObject == (object)go).ToList()) Finish(c);
        }

        internal static void Clear()
        {
            running.Clear();
        }
    }
}
