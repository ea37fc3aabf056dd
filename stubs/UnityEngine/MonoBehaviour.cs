// Stand-in for the Unity engine: MonoBehaviour, coroutines and their yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal List<Coroutine> routines = new List<Coroutine>();

        /// <summary>
        /// Nothing checks whether the object is active, while Unity refuses to start a coroutine on
        /// an inactive object and logs an error.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(routine);
            routines.Add(coroutine);
            coroutine.Advance();
            return coroutine;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine coroutine in routines) coroutine.done = true;
            routines.Clear();
        }

        // Awake, Start, Update and LateUpdate are found by name, as the engine does
        internal void Call(string method)
        {
            MethodInfo info = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            if (info == null) return;
            try
            {
                info.Invoke(this, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        internal void RunCoroutines()
        {
            foreach (Coroutine coroutine in routines.ToArray())
            {
                if (!coroutine.done && coroutine.Ready()) coroutine.Advance();
            }
            routines.RemoveAll(c => c.done);
        }

        internal override Component CloneFor(GameObject owner)
        {
            MonoBehaviour clone = (MonoBehaviour)base.CloneFor(owner);
            clone.awoken = false;
            clone.started = false;
            clone.routines = new List<Coroutine>();
            return clone;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        private readonly IEnumerator routine;
        private object waitingOn;
        private int yieldFrame;
        internal bool done;

        internal Coroutine(IEnumerator routine)
        {
            this.routine = routine;
        }

        // Nothing resumes in the frame it yielded in
        internal bool Ready()
        {
            if (Host.frame <= yieldFrame) return false;
            if (waitingOn is WaitForSeconds wait) return Time.time - yieldFrame * Time.deltaTime >= wait.seconds - 0.0001f;
            if (waitingOn is WaitUntil until) return until.predicate();
            if (waitingOn is Coroutine inner) return inner.done;
            return true;
        }

        internal void Advance()
        {
            try
            {
                done = !routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                done = true;
            }
            if (done) return;
            waitingOn = routine.Current;
            yieldFrame = Host.frame;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitUntil : YieldInstruction
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }
    }
}
