// Stand-in for the Unity engine: scene loads that take effect at the end of the frame; the host builds each
// scene when sceneLoaded fires. A scene's name is its build index.
using System;
using System.Linq;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>0.9 until the scene is loaded, as Unity reports a load waiting for activation.</summary>
        public float progress => isDone ? 1f : 0.9f;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
        public string name => buildIndex.ToString();
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        static Scene active;
        static int pending = -1;
        static AsyncOperation operation;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => active;

        public static void LoadScene(int sceneBuildIndex)
        {
            pending = sceneBuildIndex;
            operation = null;
        }

        public static void LoadScene(string sceneName) => LoadScene(int.Parse(sceneName));

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            LoadScene(sceneBuildIndex);
            return operation = new AsyncOperation();
        }

        internal static void LoadPending()
        {
            if (pending < 0) return;
            foreach (GameObject go in Engine.objects.ToList())
                if (!go.transform.root.gameObject.keep) go.Destroy();
            active = new Scene { buildIndex = pending };
            pending = -1;
            if (operation != null) operation.isDone = true;
            operation = null;
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            active = default;
            pending = -1;
            operation = null;
            sceneLoaded = null;
        }
    }
}
