// Stand-in for Unity's coroutine types (Unity engine API, not available here): Coroutine, the
// yield instructions, and the stepping of a routine with nested routines on a stack.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    // Something a coroutine can wait on until it is done (WWW, AsyncOperation).
    internal interface IAwaitable { bool IsDone { get; } }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        internal bool m_done;
        readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        object m_wait;
        float m_resumeAt;
        int m_frame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
            m_stack.Push(routine);
        }

        internal bool Ready(Scene.Phase phase)
        {
            if (!m_owner || !m_owner.gameObject.activeInHierarchy) { m_done = true; return false; }
            if (m_wait is WaitForEndOfFrame) return phase == Scene.Phase.EndOfFrame;
            if (m_wait is WaitForFixedUpdate) return phase == Scene.Phase.Fixed;
            if (phase != Scene.Phase.Update || Time.frameCount <= m_frame) return false;
            if (m_wait is WaitForSeconds) return Time.time >= m_resumeAt;
            if (m_wait is Coroutine c) return c.m_done;
            if (m_wait is IAwaitable a) return a.IsDone;
            return true;
        }

        // Runs the routine until it yields something to wait on, or ends.
        internal void Advance()
        {
            while (m_stack.Count > 0 && !m_done)
            {
                IEnumerator top = m_stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (System.Exception e) { Debug.LogException(e, m_owner); m_done = true; return; }
                if (!more) { m_stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested && nested != top) { m_stack.Push(nested); continue; }
                m_wait = y;
                m_frame = Time.frameCount;
                if (y is WaitForSeconds w) m_resumeAt = Time.time + w.m_seconds;
                return;
            }
            m_done = true;
            Scene.ResumeWaiters(this);
        }

        internal bool WaitsOn(Coroutine c) { return m_wait == c; }
    }
}
