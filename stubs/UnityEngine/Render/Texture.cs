// Stand-in for UnityEngine's Texture (plain, in-process): a named image asset.
namespace UnityEngine
{
    public class Texture : Object
    {
    }
}
