// Stand-in for UI Extensions' UILineRenderer (data only): the points of its segments, in local units.
namespace UnityEngine.UI.Extensions
{
    public class UILineRenderer : Graphic
    {
        public Vector2[] Points = new Vector2[0];
    }
}
