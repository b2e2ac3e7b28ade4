// Small replacement for NGUI 2's NGUIMath: the bounds of the widgets under `child`, in `root`'s local space.
using UnityEngine;

public static class NGUIMath
{
    public static Bounds CalculateRelativeWidgetBounds(Transform root, Transform child)
    {
        UIWidget[] widgets = child.GetComponentsInChildren<UIWidget>();
        if (widgets.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
        Bounds b = new Bounds();
        bool first = true;
        foreach (UIWidget w in widgets)
        {
            Vector3 half = w.relativeSize * 0.5f;
            Vector3 a = root.InverseTransformPoint(w.transform.TransformPoint(-half));
            Vector3 c = root.InverseTransformPoint(w.transform.TransformPoint(half));
            if (first) b = new Bounds(a, Vector3.zero);
            first = false;
            b.Encapsulate(a);
            b.Encapsulate(c);
        }
        return b;
    }
}
