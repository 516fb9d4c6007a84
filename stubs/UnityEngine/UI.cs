// A stand-in for Unity's UI (Image, Text), TextMeshPro and the scene manager.
using UnityEngine;

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = new Color(1f, 1f, 1f, 1f);
        float fill = 1f;

        /// <summary>Clamped to 0..1 when set.</summary>
        public float fillAmount
        {
            get { return fill; }
            set { fill = Mathf.Clamp(value, 0f, 1f); }
        }
    }

    public class Text : MonoBehaviour
    {
        public string text = "";

        protected virtual void Awake()
        {
        }
    }
}

namespace TMPro
{
    public class TextMeshPro : Component
    {
        public string text = "";
        public Color color = new Color(1f, 1f, 1f, 1f);

        public void SetText(string newText)
        {
            text = newText;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Takes effect at the end of the frame; Host builds the scene by its name.</summary>
        public static void LoadScene(string sceneName)
        {
            Host.sceneToLoad = sceneName;
        }
    }
}
