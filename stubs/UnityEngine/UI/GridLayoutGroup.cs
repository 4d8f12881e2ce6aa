// Stand-in for the Unity engine's UI GridLayoutGroup: nothing is measured or drawn; it places its
// active children in one row (the fixed row count of a sideways scrolled list), a cell apart, from
// the content's origin (its rect is not modelled).
namespace UnityEngine.UI
{
    public class GridLayoutGroup : MonoBehaviour
    {
        public Vector2 cellSize = new Vector2(100, 100);

        // The engine rebuilds a changed layout before the frame is drawn; here each Update, so the
        // children made after the group see their places when their own Update runs.
        void Update()
        {
            int i = 0;
            foreach (Transform child in transform)
            {
                if (!child.gameObject.activeSelf) continue;
                child.localPosition = new Vector3(i++ * cellSize.x, 0, child.localPosition.z);
            }
        }
    }
}
