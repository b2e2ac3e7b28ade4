// Small replacement for NGUI 2's UIWidget: base of the drawn widgets (UILabel, UISprite). A widget counts as
// shown when it is enabled, its object is active and its nearest UIPanel is enabled (NGUI draws nothing else).
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;

    public bool isVisible
    {
        get
        {
            if (!enabled || !gameObject.activeInHierarchy) return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                UIPanel p = t.GetComponent<UIPanel>();
                if (p != null) return p.enabled;
            }
            return true;
        }
    }

    // Size in local units before the transform's scale (NGUI 2 scales widgets by their transform).
    public virtual Vector2 relativeSize { get { return new Vector2(1f, 1f); } }
}
