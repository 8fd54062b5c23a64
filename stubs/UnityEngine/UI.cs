// Stand-in for Unity's UI package (UnityEngine.UI), not Unity's code: the widgets keep what the game sets on them.
using System;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        float fill = 1;

        /// <summary>Clamped to 0..1.</summary>
        public float fillAmount
        {
            get { return fill; }
            set { fill = Math.Clamp(value, 0f, 1f); }
        }
    }

    public class InputField : Behaviour
    {
        public string text = "";
    }

    public class Outline : Behaviour
    {
        public Color effectColor = new Color(0, 0, 0, 0.5f);
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Only the namespace is named by the game (SplashController); nothing in it is called.</summary>
    public static class SceneManager
    {
    }
}
