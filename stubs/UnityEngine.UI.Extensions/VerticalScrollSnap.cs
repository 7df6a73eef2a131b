// Stand-in for UI Extensions' VerticalScrollSnap: pages top to bottom, one view height apart.
namespace UnityEngine.UI.Extensions
{
    public class VerticalScrollSnap : ScrollSnapBase
    {
        protected override Vector2 PageStep(Rect view) { return new Vector2(0f, -view.height); }
    }
}
