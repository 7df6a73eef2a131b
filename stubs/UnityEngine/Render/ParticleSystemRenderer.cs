// Stand-in for UnityEngine's ParticleSystemRenderer (plain, in-process): a Renderer with the particles'
// render alignment.
namespace UnityEngine
{
    public class ParticleSystemRenderer : Renderer
    {
        public ParticleSystemRenderSpace alignment = ParticleSystemRenderSpace.View;
    }
}
