// Stand-in for the Unity engine: the player loop, driven by the host (the start, the tests). One call
// of Frame plays one frame of 0.02 s, in real time as well, so that web requests can finish.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
    public static class EngineLoop
    {
        sealed class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int frame;
        }

        static readonly List<Routine> routines = new List<Routine>();
        static int frameCount;
        static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();

        // A fresh scene: every object destroyed, and the stand-ins' own state begun again.
        public static void Reset()
        {
            foreach (GameObject g in GameObject.all.ToList()) Object.DestroyImmediate(g);
            routines.Clear();
            doomed.Clear();
            Time.time = 0f;
            PlayerPrefs.DeleteAll();
            SceneManagement.SceneManager.active = null;
            I2.Loc.LocalizationManager.Reset();
            Vuforia.CameraDevice.Instance = new Vuforia.CameraDevice();
            EasyCodeScanner.Reset();
        }

        public static void Frame()
        {
            Thread.Sleep(20);
            frameCount++;
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour b in Live().Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            // FixedUpdate runs exactly once per frame in this stub, whereas Unity may call it
            // zero, one or several times per frame depending on elapsed time.
            foreach (MonoBehaviour b in Live()) Call(b, "FixedUpdate");
            foreach (MonoBehaviour b in Live()) Call(b, "Update");
            foreach (Routine r in routines.ToList())
            {
                // Routines end here only when their owner is destroyed; Unity also stops a
                // behaviour's coroutines when its game object is deactivated.
                if (!r.owner) routines.Remove(r);
                else if (r.frame < frameCount && Ready(r.body.Current)) Step(r);
            }
            foreach (var d in doomed.Where(d => d.Value <= Time.time).ToList())
            {
                doomed.Remove(d);
                Object.DestroyImmediate(d.Key);
            }
        }

        static List<MonoBehaviour> Live()
        {
            return GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();
        }

        static void Call(MonoBehaviour b, string method)
        {
            try { if (b) b.Send(method); }
            catch (Exception e) { Debug.LogError(e); }
        }

        static bool Ready(object wait)
        {
            if (wait is WaitForSeconds w) return Time.time >= w.until;
            return !(wait is WWW www) || www.isDone;
        }

        // A routine steps at most once a frame: what it yields is waited for from the next frame on.
        static void Step(Routine r)
        {
            r.frame = frameCount;
            try { if (!r.body.MoveNext()) routines.Remove(r); }
            catch (Exception e)
            {
                routines.Remove(r);
                Debug.LogError(e);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var r = new Routine { owner = owner, body = routine };
            routines.Add(r);
            Step(r);
            return new Coroutine();
        }

        internal static void DestroyAt(Object obj, float time) { doomed.Add(new KeyValuePair<Object, float>(obj, time)); }
    }

    public sealed class Coroutine { }

    public sealed class WaitForSeconds
    {
        internal readonly float until;

        public WaitForSeconds(float seconds) { until = Time.time + seconds; }
    }

    public static class Time
    {
        /// <summary>
        /// This is always 0.02 in this stub, unlike Unity, where it is the measured length of the
        /// last frame.
        /// </summary>
        public static float deltaTime { get { return 0.02f; } }

        public static float time { get; internal set; }
    }
}
