// Stand-in for the Unity engine's player loop, not Unity: the scenes by build index, the objects
// that live now, and frames that send Awake, Start, Update and Invoke by name as the engine does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every frame lasts a fixed 1/64 s before scaling, unlike Unity, whose deltaTime follows
        /// the real time between frames.
        /// </summary>
        public const float frameTime = 1f / 64;
        public static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(MonoBehaviour behaviour, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        internal static int? pendingScene;
        internal static int activeScene;
        internal static double time;
        static bool loading;

        public static bool loadPending => pendingScene != null;

        /// <summary>Ends the game: every object goes, and time starts again.</summary>
        public static void Reset()
        {
            objects.Clear();
            invokes.Clear();
            pendingScene = null;
            time = 0;
            Time.timeScale = 1f;
        }

        /// <summary>One frame: a pending scene loads, then the input, Start, Update and due Invokes.</summary>
        public static void Frame(Action input)
        {
            if (pendingScene is int index) Load(index);
            Time.deltaTime = frameTime * Time.timeScale;
            Time.timeSinceLevelLoad += Time.deltaTime;
            time += Time.deltaTime;
            input();
            foreach (var behaviour in Active().Where(b => !b.started))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            foreach (var behaviour in Active().Where(b => b.started)) Send(behaviour, "Update");
            foreach (var call in invokes.Where(call => call.due <= time).ToList())
            {
                invokes.Remove(call);
                Send(call.behaviour, call.method);
            }
        }

        public static void Send(MonoBehaviour behaviour, string message, params object[] args)
        {
            if (behaviour.gameObject.destroyed || !behaviour.gameObject.activeInHierarchy) return;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            behaviour.GetType().GetMethod(message, flags)?.Invoke(behaviour, args);
        }

        static void Load(int index)
        {
            pendingScene = null;
            foreach (var gameObject in objects.Where(o => !o.kept).ToList()) Destroy(gameObject);
            activeScene = index;
            Time.timeSinceLevelLoad = 0;
            loading = true;
            scenes[index]();
            loading = false;
            Awaken();
        }

        internal static void Awaken()
        {
            if (loading) return;
            foreach (var behaviour in Active().Where(b => !b.awoken))
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }
        }

        internal static void Destroy(GameObject gameObject)
        {
            gameObject.destroyed = true;
            objects.Remove(gameObject);
            invokes.RemoveAll(call => call.behaviour.gameObject == gameObject);
        }

        static List<MonoBehaviour> Active() =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
    }
}
