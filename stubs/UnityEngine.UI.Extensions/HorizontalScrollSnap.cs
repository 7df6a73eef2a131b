// Stand-in for UI Extensions' HorizontalScrollSnap: pages left to right, one view width apart.
namespace UnityEngine.UI.Extensions
{
    public class HorizontalScrollSnap : ScrollSnapBase
    {
        protected override Vector2 PageStep(Rect view) { return new Vector2(view.width, 0f); }
    }
}
