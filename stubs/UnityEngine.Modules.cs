// Stand-in for Unity's scene manager (UnityEngine.SceneManagement), its UI (UnityEngine.UI) and
// TextMeshPro (TMPro): only the members this game calls, on the engine stand-in in UnityEngine.cs.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Destroys every object not kept by DontDestroyOnLoad and builds the registered scene.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            foreach (var obj in Host.objects.ToArray()) if (!obj.kept) Object.Destroy(obj);
            Host.scenes[sceneBuildIndex]();
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component { public string text; }
    public class Slider : Component { public float value; }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text;
        public UnityEngine.Color color;
    }
}
