// Stand-in for Unity's coroutines, yield instructions and Invoke (the engine is not available here).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int waitFrame;
        internal float waitUntil;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float waitUntil;

        public WaitForSecondsRealtime(float time)
        {
            waitUntil = Time.realtimeSinceStartup + time;
        }

        public override bool keepWaiting
        {
            get { return Time.realtimeSinceStartup < waitUntil; }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !predicate(); }
        }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;

        public WaitWhile(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return predicate(); }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public bool allowSceneActivation = true;

        public float progress
        {
            get { return isDone ? 1f : 0.9f; }
        }
    }

    internal static class Coroutines
    {
        internal static readonly List<Coroutine> all = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            c.stack.Push(routine);
            all.Add(c);
            Step(c);
            return c;
        }

        internal static void Stop(Predicate<Coroutine> match)
        {
            foreach (Coroutine c in all.FindAll(match))
            {
                c.done = true;
                all.Remove(c);
            }
        }

        // phase 0: after Update; 1: after a fixed step; 2: end of frame.
        internal static void Run(int phase)
        {
            foreach (Coroutine c in all.ToArray())
            {
                if (!c.done && Ready(c, phase))
                {
                    Step(c);
                }
            }
        }

        private static bool Ready(Coroutine c, int phase)
        {
            object y = c.wait;
            if (y is WaitForFixedUpdate)
            {
                return phase == 1;
            }
            if (y is WaitForEndOfFrame)
            {
                return phase == 2;
            }
            if (phase != 0 || c.waitFrame >= Time.frameCount)
            {
                return false;
            }
            if (y is WaitForSeconds)
            {
                return Time.time >= c.waitUntil;
            }
            if (y is CustomYieldInstruction)
            {
                return !((CustomYieldInstruction)y).keepWaiting;
            }
            if (y is AsyncOperation)
            {
                return ((AsyncOperation)y).isDone;
            }
            if (y is Coroutine)
            {
                return ((Coroutine)y).done;
            }
            return true;
        }

        private static void Step(Coroutine c)
        {
            while (c.stack.Count > 0)
            {
                IEnumerator e = c.stack.Peek();
                bool more;
                try
                {
                    more = e.MoveNext();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    break;
                }
                if (c.done)
                {
                    return;
                }
                if (!more)
                {
                    c.stack.Pop();
                    continue;
                }
                object y = e.Current;
                if (y is IEnumerator && !(y is CustomYieldInstruction))
                {
                    c.stack.Push((IEnumerator)y);
                    continue;
                }
                c.wait = y;
                c.waitFrame = Time.frameCount;
                if (y is WaitForSeconds)
                {
                    c.waitUntil = Time.time + ((WaitForSeconds)y).seconds;
                }
                return;
            }
            c.done = true;
            all.Remove(c);
        }
    }

    internal static class Invokes
    {
        private class Invocation
        {
            public MonoBehaviour owner;
            public string methodName;
            public float time;
            public float repeatRate;
        }

        private static readonly List<Invocation> all = new List<Invocation>();

        internal static void Add(MonoBehaviour owner, string methodName, float time, float repeatRate)
        {
            all.Add(new Invocation { owner = owner, methodName = methodName, time = Time.time + time, repeatRate = repeatRate });
        }

        internal static void Cancel(MonoBehaviour owner, string methodName)
        {
            all.RemoveAll(i => ReferenceEquals(i.owner, owner) && (methodName == null || i.methodName == methodName));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string methodName)
        {
            return all.Exists(i => ReferenceEquals(i.owner, owner) && (methodName == null || i.methodName == methodName));
        }

        internal static void Clear()
        {
            all.Clear();
        }

        internal static void Run()
        {
            foreach (Invocation i in all.ToArray())
            {
                if (!Object.Alive(i.owner))
                {
                    all.Remove(i);
                    continue;
                }
                if (Time.time < i.time || !all.Contains(i))
                {
                    continue;
                }
                if (i.repeatRate > 0f)
                {
                    i.time += i.repeatRate;
                }
                else
                {
                    all.Remove(i);
                }
                Messages.Call(i.owner, i.methodName, null);
            }
        }
    }
}
