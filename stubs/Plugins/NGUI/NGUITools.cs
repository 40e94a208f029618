// Stands in for NGUI's helpers: NGUITools (objects), NGUIMath (colours), NGUIDebug (to the log).
using System.Text;
using UnityEngine;

public static class NGUITools
{
    // The first T on the object or its parents. Only components already there count.
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        return go == null ? null : FindInParents<T>(go.transform);
    }

    public static T FindInParents<T>(Transform trans) where T : Component
    {
        for (Transform t = trans; t != null; t = t.parent)
        {
            T comp = Find<T>(t.gameObject);
            if (comp != null)
            {
                return comp;
            }
        }
        return null;
    }

    // A copy of prefab made a child of parent, placed at the parent's origin.
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = (GameObject)Object.Instantiate(prefab);
        if (parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
        }
        return go;
    }

    // A component already on the object (a placeholder's GetComponent would add one).
    internal static T Find<T>(GameObject go) where T : Component
    {
        T[] comps = go.GetComponents<T>();
        return comps != null && comps.Length > 0 ? comps[0] : null;
    }

    // Where trans lies in root's local space.
    internal static Vector3 LocalPositionIn(Transform trans, Transform root)
    {
        Vector3 pos = trans.localPosition;
        for (Transform t = trans.parent; t != null && t != root; t = t.parent)
        {
            pos = t.localRotation * Vector3.Scale(pos, t.localScale) + t.localPosition;
        }
        return pos;
    }
}

public static class NGUIMath
{
    // 0xRRGGBBAA -> Color.
    public static Color HexToColor(uint val)
    {
        return new Color(((val >> 24) & 0xff) / 255f, ((val >> 16) & 0xff) / 255f, ((val >> 8) & 0xff) / 255f, (val & 0xff) / 255f);
    }

    // 0xRRGGBB -> "RRGGBB", as colour tags in a label's text take it.
    public static string DecimalToHex(int num)
    {
        return (num & 0xffffff).ToString("X6");
    }
}

public static class NGUIDebug
{
    public static void Log(params object[] objs)
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < objs.Length; i++)
        {
            if (i > 0)
            {
                sb.Append(", ");
            }
            sb.Append(objs[i]);
        }
        Debug.Log(sb.ToString());
    }

    public static void ForceLog(object obj)
    {
        Debug.Log(obj);
    }
}
