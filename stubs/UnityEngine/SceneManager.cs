// Stand-in for Unity's SceneManager: LoadScene asks the host to build the named scene at the end of the frame,
// after every object not kept by DontDestroyOnLoad is destroyed.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private static string pending;

        public static void LoadScene(string sceneName) { pending = sceneName; }

        internal static void LoadPending()
        {
            if (pending == null) return;
            string sceneName = pending;
            pending = null;
            foreach (GameObject go in Loop.objects.ToArray())
                if (!go.destroyed && go.transform.parentRef == null && !go.dontDestroyOnLoad) Loop.DestroyNow(go);
            Time.levelLoadTime = Time.time;
            Debug.Log("Loading scene " + sceneName);
            if (Headless.SceneBuilder != null) Headless.SceneBuilder(sceneName);
        }

        internal static void Reset() { pending = null; }
    }
}

// Namespaces that src imports and uses nothing from; a namespace exists in an assembly only through a type.
namespace UnityEngine.Networking { internal static class Imported { } }
namespace UnityEngine.SocialPlatforms { internal static class Imported { } }
namespace UnityEngine.Serialization { internal static class Imported { } }
