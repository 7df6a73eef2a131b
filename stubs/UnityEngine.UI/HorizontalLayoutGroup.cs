// Stand-in for UnityEngine.UI's HorizontalLayoutGroup (data only): padding and spacing.
namespace UnityEngine.UI
{
    public class HorizontalLayoutGroup : LayoutGroup
    {
        public float spacing;
    }
}
