// Stand-ins for two UI add-ons: the UI Extensions line renderer (UnityEngine.UI.Extensions) and
// Beardy's grid layout group. They keep their settings; nothing is drawn or laid out.
namespace UnityEngine.UI.Extensions
{
    public class UILineRenderer : MaskableGraphic
    {
        [SerializeField] Vector2[] m_points = new Vector2[0];
        public Vector2[] Points { get { return m_points; } set { m_points = value; } }
    }
}

namespace Beardy
{
    public class GridLayoutGroup : UnityEngine.UI.LayoutGroup
    {
        public UnityEngine.Vector2 cellSize = new UnityEngine.Vector2(100f, 100f);
        public int constraintCount = 2;
    }
}
