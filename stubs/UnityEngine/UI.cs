// Stand-ins for the Unity engine's scene loading and UI.
using System;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // At the end of the frame.
        public static void LoadScene(string sceneName)
        {
            if (Host.scenes.ContainsKey(sceneName)) Host.pending = sceneName;
            else Console.Error.WriteLine($"Scene '{sceneName}' is not registered");
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public bool enabled = true;
        public float fillAmount { get; set => field = Math.Clamp(value, 0, 1); } = 1;
    }

    public class Text : Component
    {
        public string text;
    }
}
