// Stand-in for the game engine's UnityEngine.Rendering types; not the engine itself.
namespace UnityEngine.Rendering
{
    public class RenderPipelineAsset : Object
    {
    }

    public static class GraphicsSettings
    {
        public static RenderPipelineAsset defaultRenderPipeline { get; set; }
    }

    public class Volume : Component
    {
        public float weight = 1f;
    }
}
