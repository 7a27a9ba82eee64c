// Stand-in for the Unity player loop: Engine.Step() runs one frame (Start, FixedUpdate, Update,
// coroutines) over the live MonoBehaviours. The Player and the tests call it; nothing is drawn.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Seconds of game time one frame lasts at timeScale 1.</summary>
        public const float FrameStep = 0.02f;

        private static readonly List<MonoBehaviour> s_Live = new List<MonoBehaviour>();
        private static float s_fFixedTime;

        internal static void AwakeComponent(Component c)
        {
            if (c.m_bAwoken) return;
            c.m_bAwoken = true;
            if (c is MonoBehaviour mb)
            {
                s_Live.Add(mb);
                mb.CallMessage("Awake");
            }
        }

        internal static void DestroyComponent(Component c)
        {
            if (c.m_bDestroyed) return;
            c.m_bDestroyed = true;
            if (c is MonoBehaviour mb && s_Live.Remove(mb))
            {
                mb.StopAllCoroutines();
                mb.CallMessage("OnDestroy");
            }
        }

        private static bool Runs(MonoBehaviour mb) { return !mb.m_bDestroyed && mb.enabled && mb.gameObject.activeInHierarchy; }

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            Input.BeginFrame();
            Time.Advance(FrameStep);
            MonoBehaviour[] live = s_Live.ToArray();
            foreach (MonoBehaviour mb in live)
            {
                if (!mb.m_bStarted && Runs(mb)) { mb.m_bStarted = true; mb.CallMessage("Start"); }
            }
            // FixedUpdate runs once for each FrameStep of scaled time, as Unity's fixed step does.
            s_fFixedTime += Time.deltaTime;
            for (; s_fFixedTime >= FrameStep * 0.999f; s_fFixedTime -= FrameStep)
                foreach (MonoBehaviour mb in live) if (mb.m_bStarted && Runs(mb)) mb.CallMessage("FixedUpdate");
            foreach (MonoBehaviour mb in live) if (mb.m_bStarted && Runs(mb)) mb.CallMessage("Update");
            foreach (MonoBehaviour mb in live)
            {
                if (!mb.gameObject.activeInHierarchy) continue;
                foreach (Coroutine co in mb.m_Coroutines.ToArray()) StepCoroutine(co);
            }
            foreach (MonoBehaviour mb in live) if (mb.m_bStarted && Runs(mb)) mb.CallMessage("LateUpdate");
            Input.EndFrame();
        }

        /// <summary>Resumes a coroutine when what it waits on is over, up to its next yield; a plain yield waits for the next call.</summary>
        internal static void StepCoroutine(Coroutine co)
        {
            while (!co.m_bDone)
            {
                object wait = co.m_Waiting;
                if (wait is WaitForSeconds w && Time.time < w.m_fUntil) return;
                if (wait is Coroutine inner && !inner.m_bDone) return;
                co.m_Waiting = null;
                IEnumerator top = co.m_Stack.Peek();
                if (!top.MoveNext())
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0) { co.m_bDone = true; co.m_Owner.m_Coroutines.Remove(co); }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { co.m_Stack.Push(nested); continue; }
                if (y is WaitForSeconds ws) ws.m_fUntil = Time.time + ws.m_fSeconds;
                co.m_Waiting = y;
                return;
            }
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_fSeconds;
        internal float m_fUntil;
        public WaitForSeconds(float seconds) { m_fSeconds = seconds; }
    }
}
