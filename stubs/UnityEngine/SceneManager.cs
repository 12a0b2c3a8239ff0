// Stand-in for Unity's engine: scene switching (SceneManager, Scene, LoadSceneMode, AsyncOperation).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AsyncOperation
    {
        internal string scene;
        internal int frame;
        public bool allowSceneActivation { get; set; } = true;
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static Scene active;
        static readonly List<AsyncOperation> pending = new List<AsyncOperation>();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => active;

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation { scene = sceneName, frame = Host.frame };
            pending.Add(op);
            return op;
        }

        /// <summary>
        /// Unlike Unity, no scene content is built here. A frame after the request, root objects
        /// not marked keep are destroyed, and sceneLoaded fires, always with Single mode.
        /// </summary>
        internal static void Activate()
        {
            var op = pending.Find(o => o.allowSceneActivation && Host.frame > o.frame);
            if (op == null) return;
            pending.Remove(op);
            foreach (var g in GameObject.all.ToArray())
                if (g.transform.parent is null && !g.keep) Object.Destroy(g);
            active = new Scene { name = op.scene };
            op.isDone = true;
            try { sceneLoaded?.Invoke(active, LoadSceneMode.Single); }
            catch (Exception e) { Host.Report(e); }
        }
    }
}
