// A plain stand-in for the Unity engine's UI and scene parts, not Unity: only what the scripts use.
namespace UnityEngine.UI {
    public class Image : Component {
        public Material material;
    }
}

namespace UnityEngine.SceneManagement {
    /// <summary>Nothing of it is called; it lets the scripts' using resolve.</summary>
    public static class SceneManager { }
}
