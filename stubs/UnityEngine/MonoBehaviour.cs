// Stand-in for Unity's engine: MonoBehaviour, coroutines, invokes and the player loop (Host).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal static readonly List<MonoBehaviour> all = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> running = new List<Coroutine>();
        internal static readonly List<Inv> invokes = new List<Inv>();
        internal bool started;

        internal class Inv { public MonoBehaviour o; public string m; public float t, rate; public bool off; }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this, e = routine };
            running.Add(c);
            c.Step();
            return c;
        }

        public void StopAllCoroutines()
        {
            foreach (var c in running) if (ReferenceEquals(c.owner, this)) c.done = true;
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            invokes.Add(new Inv { o = this, m = methodName, t = Time.time + time, rate = repeatRate });

        public void CancelInvoke()
        {
            foreach (var i in invokes) if (ReferenceEquals(i.o, this)) i.off = true;
        }

        public bool IsInvoking() => invokes.Any(i => ReferenceEquals(i.o, this) && !i.off);

        internal void Halt()
        {
            StopAllCoroutines();
            CancelInvoke();
        }

        internal override void Kill()
        {
            base.Kill();
            Halt();
            all.Remove(this);
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator e;
        internal bool done;
        object wait;
        int frame = -1;
        Coroutine waiter;

        /// <summary>
        /// Here any other yielded value, whether null or a yield instruction, resumes on the next
        /// frame. Unity's WaitForSeconds and similar instructions wait by their own rules.
        /// </summary>
        bool Ready() => wait switch
        {
            Coroutine c => c.done,
            WWW w => w.isDone,
            AsyncOperation a => a.isDone,
            _ => Host.frame > frame
        };

        internal void Step()
        {
            while (!done && Ready())
            {
                bool more = false;
                try { more = e.MoveNext(); }
                catch (Exception x) { Host.Report(x); }
                if (done) return;
                if (!more)
                {
                    done = true;
                    waiter?.Step();
                    return;
                }
                wait = e.Current;
                frame = Host.frame;
                if (wait is IEnumerator n) wait = owner.StartCoroutine(n);
                if (wait is Coroutine c) c.waiter = this;
            }
        }
    }

    public static class Host
    {
        internal static int frame;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        class Runner : MonoBehaviour { }
        static Runner runner;

        internal static void Report(Exception e) => Console.Error.WriteLine(e);

        // Runs a library stand-in's own coroutine on a hidden object kept across scenes.
        internal static void Run(IEnumerator routine)
        {
            if (runner == null)
            {
                var go = new GameObject("Host");
                Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<Runner>();
            }
            runner.StartCoroutine(routine);
        }

        internal static object Call(object target, string name)
        {
            var key = (target.GetType(), name);
            if (!methods.TryGetValue(key, out var mi))
            {
                for (var t = key.Item1; mi == null && t != null; t = t.BaseType)
                    mi = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                methods[key] = mi;
            }
            try { return mi?.Invoke(target, null); }
            catch (TargetInvocationException x) { Report(x.InnerException); }
            return null;
        }

        public static void Frame(float deltaTime)
        {
            frame++;
            Time.deltaTime = deltaTime;
            // Time.time advances only by the deltaTime passed to Frame, not by real elapsed time
            // as in Unity.
            Time.time += deltaTime;
            SceneManager.Activate();
            var bs = MonoBehaviour.all.ToArray();
            foreach (var b in bs)
                if (b.on && !b.started && !b.dead)
                {
                    b.started = true;
                    if (Call(b, "Start") is IEnumerator e) b.StartCoroutine(e);
                }
            foreach (var b in bs) if (b.on && b.started && !b.dead) Call(b, "Update");
            foreach (var c in MonoBehaviour.running.ToArray()) c.Step();
            MonoBehaviour.running.RemoveAll(c => c.done);
            foreach (var i in MonoBehaviour.invokes.ToArray())
                if (!i.off && Time.time >= i.t)
                {
                    i.t += i.rate;
                    Call(i.o, i.m);
                }
            MonoBehaviour.invokes.RemoveAll(i => i.off);
        }
    }
}
