// Stand-in for the game engine's screen, quality and immediate-mode GUI settings; not the engine itself.
using UnityEngine.Rendering;

namespace UnityEngine
{
    public enum FullScreenMode
    {
        FullScreenWindow,
        Windowed,
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;
        /// <summary>
        /// Fixed at 1920 by 1080 in this stub. Unity reports the display's actual current mode.
        /// </summary>
        public static Resolution currentResolution => new Resolution { width = 1920, height = 1080 };

        /// <summary>
        /// This stub changes width and height at once and ignores the refresh rate. Unity applies a
        /// resolution change only when the current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode, int preferredRefreshRate)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreenMode = fullscreenMode;
        }

        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            SetResolution(width, height, fullscreen ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed, preferredRefreshRate);
        }
    }

    public enum ShadowQuality
    {
        Disable,
        HardOnly,
        All,
    }

    public static class QualitySettings
    {
        public static ShadowQuality shadows { get; set; } = ShadowQuality.All;
        public static RenderPipelineAsset renderPipeline { get; set; }
        public static int vSyncCount { get; set; }
    }

    public class GUIStyle
    {
        public int fontSize { get; set; }
    }

    public class GUISkin
    {
        public GUIStyle label { get; } = new GUIStyle();
    }

    public static class GUI
    {
        /// <summary>What Label drew in the last OnGUI pass.</summary>
        internal static readonly System.Collections.Generic.List<string> labels = new System.Collections.Generic.List<string>();

        public static Color color { get; set; }
        public static int depth { get; set; }
        public static GUISkin skin { get; } = new GUISkin();

        public static void DrawTexture(Rect position, Texture image)
        {
        }

        /// <summary>
        /// Nothing is drawn here: the text is only recorded in labels.
        /// </summary>
        public static void Label(Rect position, string text)
        {
            labels.Add(text);
        }
    }
}
