// Plain stand-in for the Unity engine: Renderer and LineRenderer. Nothing is drawn; they keep their values.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public Material material { get; set; }
    }

    public sealed class LineRenderer : Renderer { }
}
