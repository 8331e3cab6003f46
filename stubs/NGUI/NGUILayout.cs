// Part of the small working replacement for the NGUI UI kit: layout (grid, table, anchor) and helpers.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Lays its children out in rows of equal cells, left to right, then down.</summary>
public class UIGrid : MonoBehaviour
{
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool sorted;
    public bool hideInactive = true;
    public bool repositionNow;

    void Start() { Reposition(); }

    void LateUpdate()
    {
        if (repositionNow) { repositionNow = false; Reposition(); }
    }

    public void Reposition()
    {
        List<Transform> list = NGUITools.Children(transform, sorted, hideInactive);
        for (int i = 0; i < list.Count; ++i)
        {
            int x = maxPerLine > 0 ? i % maxPerLine : i;
            int y = maxPerLine > 0 ? i / maxPerLine : 0;
            Transform t = list[i];
            t.localPosition = new Vector3(cellWidth * x, -cellHeight * y, t.localPosition.z);
        }
    }
}

/// <summary>Lays its children out in columns, each cell as large as its widgets, downwards.</summary>
public class UITable : MonoBehaviour
{
    public delegate void OnReposition();

    /// <summary>Children per row; 0 puts them all in one row.</summary>
    public int columns;
    public Vector2 padding = Vector2.zero;
    public bool sorted;
    public bool hideInactive = true;
    public bool keepWithinPanel;
    public bool repositionNow;
    public OnReposition onReposition;

    List<Transform> mChildren = new List<Transform>();

    /// <summary>The children that are laid out, in layout order (gathered again when empty).</summary>
    public List<Transform> children
    {
        get
        {
            if (mChildren.Count == 0) mChildren.AddRange(NGUITools.Children(transform, sorted, hideInactive));
            return mChildren;
        }
    }

    void Start() { Reposition(); }

    void LateUpdate()
    {
        if (repositionNow) { repositionNow = false; Reposition(); }
    }

    public void Reposition()
    {
        mChildren.Clear();
        List<Transform> list = children;
        int count = list.Count;
        int cols = columns > 0 ? columns : Mathf.Max(count, 1);
        int rows = (count + cols - 1) / cols;
        Bounds[] b = new Bounds[count];
        float[] colWidth = new float[cols];
        float[] rowHeight = new float[Mathf.Max(rows, 1)];
        for (int i = 0; i < count; ++i)
        {
            b[i] = NGUIMath.CalculateRelativeWidgetBounds(list[i]);
            Vector3 s = list[i].localScale;
            Vector3 size = b[i].size;
            colWidth[i % cols] = Mathf.Max(colWidth[i % cols], size.x * s.x);
            rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], size.y * s.y);
        }
        float y = 0f;
        for (int r = 0; r < rows; ++r)
        {
            float x = 0f;
            for (int c = 0; c < cols && r * cols + c < count; ++c)
            {
                int i = r * cols + c;
                Transform t = list[i];
                Vector3 s = t.localScale;
                Vector3 min = b[i].min;
                Vector3 max = b[i].max;
                // Puts the child's widget bounds' top-left corner at the cell's top-left corner.
                t.localPosition = new Vector3(padding.x + x - min.x * s.x, -padding.y + y - max.y * s.y, t.localPosition.z);
                x += colWidth[c] + padding.x * 2f;
            }
            y -= rowHeight[r] + padding.y * 2f;
        }
        if (onReposition != null) onReposition();
    }
}

/// <summary>Keeps an object at a side of the screen; the screen does not change, so it only keeps its settings.</summary>
public class UIAnchor : MonoBehaviour
{
    public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

    public Camera uiCamera;
    public Side side = Side.Center;
    public Vector2 relativeOffset = Vector2.zero;
}

/// <summary>Helpers for objects of the UI.</summary>
public static class NGUITools
{
    /// <summary>A copy of prefab placed under parent at the parent's origin, on the parent's layer.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = (GameObject)Object.Instantiate(prefab);
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    public static void Destroy(Object obj)
    {
        if (obj == null) return;
        GameObject go = obj as GameObject;
        if (go != null) go.transform.parent = null;
        Object.Destroy(obj);
    }

    public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }

    /// <summary>Random whole number from min to max, both included.</summary>
    public static int RandomRange(int min, int max)
    {
        if (min >= max) return min;
        return Random.Range(min, max + 1);
    }

    /// <summary>The first camera that draws the layer.</summary>
    public static Camera FindCameraForLayer(int layer)
    {
        int mask = 1 << layer;
        foreach (Camera cam in Camera.allCameras)
            if ((cam.cullingMask & mask) != 0) return cam;
        return null;
    }

    internal static List<Transform> Children(Transform root, bool sorted, bool hideInactive)
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < root.childCount; ++i)
        {
            Transform t = root.GetChild(i);
            if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
        }
        if (sorted) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        return list;
    }
}

/// <summary>Maths for UI layout.</summary>
public static class NGUIMath
{
    /// <summary>Bounds of the active widgets under root, in root's local space (rotation ignored).</summary>
    public static Bounds CalculateRelativeWidgetBounds(Transform root)
    {
        bool any = false;
        float x0 = 0f, y0 = 0f, x1 = 0f, y1 = 0f;
        foreach (UIWidget w in root.GetComponentsInChildren<UIWidget>())
        {
            if (!w.enabled) continue;
            Vector2 rs = w.relativeSize;
            float ax = -0.5f * rs.x, ay = -0.5f * rs.y, bx = 0.5f * rs.x, by = 0.5f * rs.y;
            Transform t = w.transform;
            while (t != null && t != root)
            {
                Vector3 s = t.localScale, p = t.localPosition;
                ax = ax * s.x + p.x; bx = bx * s.x + p.x;
                ay = ay * s.y + p.y; by = by * s.y + p.y;
                t = t.parent;
            }
            if (t == null) continue;
            float minX = Mathf.Min(ax, bx), maxX = Mathf.Max(ax, bx), minY = Mathf.Min(ay, by), maxY = Mathf.Max(ay, by);
            if (!any) { x0 = minX; x1 = maxX; y0 = minY; y1 = maxY; any = true; }
            else { x0 = Mathf.Min(x0, minX); x1 = Mathf.Max(x1, maxX); y0 = Mathf.Min(y0, minY); y1 = Mathf.Max(y1, maxY); }
        }
        return new Bounds(new Vector3((x0 + x1) * 0.5f, (y0 + y1) * 0.5f, 0f), new Vector3(x1 - x0, y1 - y0, 0f));
    }

    /// <summary>Moves from towards to, framerate-independently, with the given strength.</summary>
    public static float SpringLerp(float from, float to, float strength, float deltaTime)
    {
        if (deltaTime > 1f) deltaTime = 1f;
        float t = 1f - Mathf.Exp(-strength * deltaTime);
        return from + (to - from) * t;
    }

    internal static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
    {
        return new Vector3(SpringLerp(from.x, to.x, strength, deltaTime), SpringLerp(from.y, to.y, strength, deltaTime),
            SpringLerp(from.z, to.z, strength, deltaTime));
    }
}
