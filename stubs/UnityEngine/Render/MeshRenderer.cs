// Stand-in for UnityEngine's MeshRenderer (plain, in-process): a Renderer; all state lives in Renderer.
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
