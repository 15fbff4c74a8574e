// Stand-in for the engine's frame loop: tests and the example call Step to run frames.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Player
    {
        internal struct Invocation
        {
            public readonly MonoBehaviour target;
            public readonly string method;
            public readonly double due;

            public Invocation(MonoBehaviour target, string method, double due)
            {
                this.target = target;
                this.method = method;
                this.due = due;
            }
        }

        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Object> pendingDestroys = new List<Object>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static bool inFrame;
        /// <summary>
        /// Fixed updates come 60 times per simulated second here, whereas Unity's default fixed
        /// timestep is 0.02 s, which is 50 per second.
        /// </summary>
        private const double FixedStep = 1.0 / 60.0;
        private static double fixedTime;

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                inFrame = true;
                try
                {
                    RunFrame();
                }
                finally
                {
                    inFrame = false;
                }
            }
        }

        private static void RunFrame()
        {
            Time.Advance();
            behaviours.RemoveAll(b => b.destroyed);
            RunStarts();
            while (fixedTime + FixedStep <= Time.timeExact + 1e-7)
            {
                fixedTime += FixedStep;
                Time.inFixedStep = true;
                Send("FixedUpdate");
                Coroutine.Resume(Coroutine.Wait.FixedUpdate);
                Time.inFixedStep = false;
            }
            RunStarts();
            Send("Update");
            Coroutine.Resume(Coroutine.Wait.NextFrame);
            RunInvokes();
            Send("LateUpdate");
            Coroutine.Resume(Coroutine.Wait.EndOfFrame);
            RunDestroys();
            SceneManagement.SceneManager.RunPendingLoads();
            RunDestroys();
            Input.EndFrame();
            GameObject.live.RemoveAll(go => go.destroyed);
        }

        // Start runs once, before the script's first update; scripts created by a Start get theirs too.
        private static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour mb in behaviours.ToArray())
                {
                    if (!mb.started && mb.awoken && !mb.destroyed && mb.enabledField && mb.gameObject.activeInHierarchy)
                    {
                        mb.started = true;
                        any = true;
                        System.Collections.IEnumerator routine = mb.CallMessage("Start", null) as System.Collections.IEnumerator;
                        if (routine != null && !mb.destroyed && mb.gameObject.activeInHierarchy)
                        {
                            Coroutine.Start(mb, routine);
                        }
                    }
                }
            }
        }

        private static void Send(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started && !mb.destroyed && mb.enabledField && mb.gameObject.activeInHierarchy)
                {
                    mb.CallMessage(message, null);
                }
            }
        }

        private static void RunInvokes()
        {
            foreach (Invocation call in invokes.ToArray())
            {
                if (call.due <= Time.timeExact + 1e-6 && invokes.Remove(call) && !call.target.destroyed)
                {
                    call.target.CallMessage(call.method, null);
                }
            }
        }

        private static void RunDestroys()
        {
            while (pendingDestroys.Count > 0)
            {
                Object[] batch = pendingDestroys.ToArray();
                pendingDestroys.Clear();
                foreach (Object obj in batch)
                {
                    Object.DestroyImmediate(obj);
                }
            }
        }

        // Destroys every object at once (kept ones too) and resets time, scenes and input, for tests.
        public static void Reset()
        {
            inFrame = false;
            pendingDestroys.Clear();
            for (int pass = 0; pass < 3 && GameObject.live.Count > 0; pass++)
            {
                foreach (GameObject go in GameObject.live.ToArray())
                {
                    if (go.transform.parent == null)
                    {
                        go.DestroyTree();
                    }
                }
                GameObject.live.RemoveAll(go => go.destroyed);
            }
            GameObject.live.Clear();
            behaviours.Clear();
            pendingDestroys.Clear();
            invokes.Clear();
            Coroutine.running.Clear();
            fixedTime = 0;
            Time.Reset();
            SceneManagement.SceneManager.Reset();
            Input.Reset();
            TButt.TBDaydreamController.Reset();
            Resources.Reset();
        }
    }
}
