// Stand-in for Unity's UI, TextMeshPro and scene loading, not the packages: buttons run their listeners,
// texts keep their text, and a scene is the building code that the host registers under its name.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private UnityAction listeners;
        public void AddListener(UnityAction call) => listeners += call;
        public void Invoke() => listeners?.Invoke();
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public Events.UnityEvent onClick { get; } = new Events.UnityEvent();
    }
}

namespace TMPro
{
    public class TMP_InputField : UnityEngine.MonoBehaviour
    {
        public string text { get; set; } = "";
    }

    public class TextMeshProUGUI : UnityEngine.MonoBehaviour
    {
        public string text { get; set; } = "";
        public void SetText(string sourceText) => text = sourceText;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static void Register(string sceneName, Action build) => scenes[sceneName] = build;
        public static void LoadScene(string sceneName) => scenes[sceneName]();
        public static void UnloadSceneAsync(string sceneName) => Debug.Log($"Unloaded scene {sceneName}");
    }
}
