// Stand-in for Unity's coroutine types: Coroutine, WaitForSeconds, WaitUntil.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal Coroutine waitFor;
        internal float resumeTime;
        internal int lastFrame = -1;
        internal bool done;

        internal Coroutine()
        {
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    // A yielded IEnumerator runs as a nested coroutine; this one waits until the predicate is true.
    public sealed class WaitUntil : IEnumerator
    {
        private readonly Func<bool> mPredicate;

        public WaitUntil(Func<bool> predicate)
        {
            mPredicate = predicate;
        }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return !mPredicate();
        }

        public void Reset()
        {
        }
    }
}
