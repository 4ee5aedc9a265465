// Stand-in for NGUI's NGUITools and NGUIMath (outside code no registry serves): activation, parent search, widget bounds.
using UnityEngine;

public static class NGUITools
{
    public static void SetActive(GameObject go, bool state)
    {
        go.SetActive(state);
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            T comp = t.GetComponent<T>();
            if (comp != null) return comp;
        }
        return null;
    }
}

public static class NGUIMath
{
    /// <summary>Bounds of the active widgets under t (t included), each a centred box of its width and height.</summary>
    public static Bounds CalculateRelativeWidgetBounds(Transform t)
    {
        bool any = false;
        Vector3 min = Vector3.zero, max = Vector3.zero;
        foreach (UIWidget w in t.GetComponentsInChildren<UIWidget>())
        {
            Vector3 pos = Vector3.zero;
            for (Transform p = w.transform; p != t; p = p.parent) pos = pos + p.localPosition;
            Vector3 lo = new Vector3(pos.x - w.width * 0.5f, pos.y - w.height * 0.5f, pos.z);
            Vector3 hi = new Vector3(pos.x + w.width * 0.5f, pos.y + w.height * 0.5f, pos.z);
            if (!any) { min = lo; max = hi; any = true; }
            else { min = Vector3.Min(min, lo); max = Vector3.Max(max, hi); }
        }
        return new Bounds((min + max) * 0.5f, max - min);
    }
}
