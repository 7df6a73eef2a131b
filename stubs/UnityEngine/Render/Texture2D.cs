// Stand-in for UnityEngine's Texture2D (plain, in-process): a named blank texture.
namespace UnityEngine
{
    public class Texture2D : Texture
    {
    }
}
