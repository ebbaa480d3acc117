// Stand-in for the Unity engine (plain, called members only): the host side (frames, scenes, assets, input, clicks, screen, log).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        public static readonly List<string> Log = new List<string>();
        public static readonly List<AudioClip> Played = new List<AudioClip>();
        public static readonly List<string> OpenedURLs = new List<string>();
        public static bool QuitRequested;

        internal static void Write(string line) { Log.Add(line); Console.WriteLine(line); }

        // One frame: Start for new components, Update, coroutines and Invoke, LateUpdate, end of frame, Destroy, a scene load.
        public static void Frame()
        {
            Engine.inFrame = true;
            try
            {
                Time.Advance();
                SceneManager.Progress();
                foreach (var b in Engine.behaviours.ToArray())
                    if (!b.destroyed && b.onEnabled && !b.started) { b.started = true; Engine.Call(b, "Start"); }
                Each("Update");
                Scheduler.Run();
                Each("LateUpdate");
                Scheduler.RunEndOfFrame();
                // Pending Destroy calls are carried out only here, after LateUpdate and the
                // end-of-frame coroutines, so those coroutines still see objects destroyed this
                // frame as alive; Unity carries out Destroy before rendering, so its end-of-frame
                // coroutines already see them as null.
                foreach (var p in Engine.pendingDestroy.ToArray())
                    if (p.due <= Time.t + 1e-6) { Engine.pendingDestroy.Remove(p); Engine.DestroyNow(p.obj); }
            }
            finally { Engine.inFrame = false; }
            SceneManager.EndOfFrame();
        }

        static void Each(string message)
        {
            foreach (var b in Engine.behaviours.ToArray())
                if (!b.destroyed && b.onEnabled && b.started) Engine.Call(b, message);
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds * 60); i > 0; i--) Frame();
        }

        public static void Reset()
        {
            foreach (var go in Engine.objects) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
            Engine.objects.Clear();
            Engine.behaviours.Clear();
            Engine.pendingDestroy.Clear();
            Engine.building = Engine.inFrame = false;
            Scheduler.Reset();
            SceneManager.Reset();
            Resources.Reset();
            PlayerPrefs.DeleteAll();
            Time.Reset();
            Input.Reset();
            Random.InitState(0);
            EventSystem.current = null;
            AudioListener.volume = 1;
            Application.internetReachability = NetworkReachability.NotReachable;
            Application.platform = RuntimePlatform.WindowsPlayer;
            Analytics.Analytics.sent.Clear();
            Log.Clear(); Played.Clear(); OpenedURLs.Clear();
            QuitRequested = false;
        }

        public static void AddScene(string name, Action build) => SceneManager.scenes.Add((name, build));

        public static void AddAsset(string path, Object asset)
        {
            var go = asset as GameObject ?? (asset as Component)?.gameObject;
            if (go != null) Engine.MarkAsset(go.transform.root.gameObject);
            Resources.assets[path] = asset;
        }

        public static void Press(Vector3 screenPoint)
        {
            Input.mousePosition = screenPoint;
            Input.held = true;
            Input.downFrame = Time.frameCount + 1;
        }

        // The pointer moves; the button stays as it is (a drag while pressed).
        public static void Move(Vector3 screenPoint) => Input.mousePosition = screenPoint;

        public static void Release()
        {
            Input.held = false;
            Input.upFrame = Time.frameCount + 1;
        }

        public static void Click(GameObject button, Action handler)
        {
            if (EventSystem.current != null) EventSystem.current.currentSelectedGameObject = button;
            try { handler(); }
            catch (Exception e) { Engine.LogException(e); }
        }

        // The texts of the active, enabled Text components, one a line, in creation order.
        public static string Screen() => string.Join("\n", Engine.behaviours.OfType<Text>()
            .Where(t => !t.destroyed && t.enabled && t.gameObject.activeInHierarchy && !string.IsNullOrEmpty(t.text)).Select(t => t.text));
    }
}
