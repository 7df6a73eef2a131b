// Stand-in for UnityEngine's TrailRenderer (plain, in-process): a Renderer that src only tells apart by type.
namespace UnityEngine
{
    public class TrailRenderer : Renderer
    {
    }
}
