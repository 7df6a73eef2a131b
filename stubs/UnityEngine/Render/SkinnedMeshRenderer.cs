// Stand-in for UnityEngine's SkinnedMeshRenderer (plain, in-process): a Renderer; all state lives in Renderer.
namespace UnityEngine
{
    public class SkinnedMeshRenderer : Renderer
    {
    }
}
