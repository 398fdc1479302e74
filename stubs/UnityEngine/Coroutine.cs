// Stand-in for the engine's coroutines and yield instructions: yield null, WaitForSeconds, nested
// enumerators, Coroutine, AsyncOperation and custom instructions (WWW).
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
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private object _waitingOn;
        private float _resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Owner = owner;
            MethodName = methodName;
            if (routine != null) _stack.Push(routine);
        }

        internal MonoBehaviour Owner { get; private set; }

        internal string MethodName { get; private set; }

        internal bool IsDone
        {
            get { return _stack.Count == 0; }
        }

        internal bool Runs(IEnumerator routine)
        {
            return _stack.Contains(routine);
        }

        internal void Stop()
        {
            _stack.Clear();
        }

        private int _lastFrame = -1;

        /// <summary>Ready to go on: not already run this frame, and what it waits for is done.</summary>
        internal bool Ready()
        {
            if (_lastFrame == Time.frameCount) return false;
            object w = _waitingOn;
            if (w is WaitForSeconds) return Time.time >= _resumeAt;
            if (w is Coroutine) return ((Coroutine)w).IsDone;
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            // Any other value, WaitForEndOfFrame and WaitForFixedUpdate included, is ready again
            // in any later frame here, where Unity resumes them at the end of the current frame
            // and after the fixed update.
            return true;
        }

        internal void Resume()
        {
            _lastFrame = Time.frameCount;
            _waitingOn = null;
            while (_stack.Count > 0)
            {
                IEnumerator top = _stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (_stack.Count == 0) return;
                if (!more)
                {
                    _stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator)
                {
                    _stack.Push((IEnumerator)current);
                    continue;
                }
                _waitingOn = current;
                if (current is WaitForSeconds) _resumeAt = Time.time + ((WaitForSeconds)current).Seconds;
                return;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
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

    public class AsyncOperation : YieldInstruction
    {
        internal string SceneName;
        internal SceneManagement.LoadSceneMode Mode;

        public bool isDone { get; private set; }

        public float progress
        {
            // Only 0 or 1 here; Unity reports progress in between, stopping at 0.9 while
            // allowSceneActivation is false.
            get { return isDone ? 1f : 0f; }
        }

        public bool allowSceneActivation { get; set; } = true;

        internal void Done()
        {
            isDone = true;
        }
    }
}
