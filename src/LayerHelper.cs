/*
 * Puts a transform and all its descendants, depth first, on the 2d or 3d layer; the layer numbers
 * are looked up by name once, when the class is first used.
 */
using UnityEngine;

public class LayerHelper {
    public LayerHelper()
    {
    }
    static int Layer2d = LayerMask.NameToLayer("2d");
    static int Layer3d = LayerMask.NameToLayer("3d");
    public static void SetLayer(Transform transform,bool is2d)
    {
        int setlayer = Layer3d;
        if (is2d)
            setlayer = Layer2d;

        transform.gameObject.layer = setlayer;

        int childcount = transform.GetChildCount();
        if (childcount>0)
        {
            for (int i = 0 ; i < childcount; i++)
            {
                SetLayer(transform.GetChild(i), is2d);
            }
        }
    }
}
