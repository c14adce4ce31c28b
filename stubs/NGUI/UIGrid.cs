// Stand-in for NGUI's layout and scrolling helpers: UIGrid (lays out the active children in a row)
// and UITable (in a column), UIScrollView, UIWrapContent (fills its children as a recycled list),
// UICenterOnChild and UIDragScrollView.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;
    public bool repositionNow;

    /// <summary>The active children in hierarchy order.</summary>
    public List<Transform> GetChildList()
    {
        return NGUITools.ActiveChildren(transform);
    }

    /// <summary>Places the active children one cell apart in a row.</summary>
    public void Reposition()
    {
        repositionNow = false;
        ResetPosition(GetChildList());
    }

    public bool RemoveChild(Transform t)
    {
        var list = GetChildList();
        if (!list.Remove(t)) return false;
        ResetPosition(list);
        return true;
    }

    void ResetPosition(List<Transform> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            var t = list[i];
            float z = t.localPosition.z;
            t.localPosition = new Vector3(cellWidth * i, 0f, z);
        }
    }

    protected void Start() { Reposition(); }

    protected void Update()
    {
        if (repositionNow) Reposition();
    }
}

public class UITable : MonoBehaviour
{
    public List<Transform> GetChildList()
    {
        return NGUITools.ActiveChildren(transform);
    }

    /// <summary>Stacks the active children downwards, each below the height of the widget above it.</summary>
    public void Reposition()
    {
        float y = 0f;
        foreach (var t in GetChildList())
        {
            t.localPosition = new Vector3(0f, y, t.localPosition.z);
            var w = t.GetComponent<UIWidget>();
            y -= w != null ? w.height : 0f;
        }
    }

    protected void Start() { Reposition(); }
}

public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical }

    public Movement movement = Movement.Horizontal;

    Vector3 m_startPosition;
    bool m_hasStart;

    protected void Awake()
    {
        m_startPosition = transform.localPosition;
        m_hasStart = true;
    }

    /// <summary>Scrolls back to the start of the content.</summary>
    public void ResetPosition()
    {
        if (m_hasStart) transform.localPosition = m_startPosition;
    }
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;

    protected void Start()
    {
        if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
    }
}

public class UIWrapContent : MonoBehaviour
{
    public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

    public int itemSize = 100;
    public int minIndex;
    public int maxIndex;
    public OnInitializeItem onInitializeItem;

    /// <summary>
    /// Places the children one item apart along the scroll direction and asks onInitializeItem
    /// to fill each one; children past the index range are hidden.
    /// </summary>
    protected void Start()
    {
        var scroll = NGUITools.FindInParents<UIScrollView>(gameObject);
        bool vertical = scroll != null && scroll.movement == UIScrollView.Movement.Vertical;
        for (int i = 0; i < transform.childCount; i++)
        {
            var t = transform.GetChild(i);
            int realIndex = vertical ? -i : i;
            bool inRange = minIndex == maxIndex || (minIndex <= realIndex && realIndex <= maxIndex);
            t.gameObject.SetActive(inRange);
            if (!inRange) continue;
            t.localPosition = vertical ? new Vector3(0f, -i * itemSize, 0f) : new Vector3(i * itemSize, 0f, 0f);
            if (onInitializeItem != null) onInitializeItem(t.gameObject, i, realIndex);
        }
    }
}

public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnCenterCallback(GameObject centeredObject);

    public OnCenterCallback onCenter;

    /// <summary>Scrolls the panel so that target is in its centre and reports it through onCenter.</summary>
    public void CenterOn(Transform target)
    {
        if (target == null) return;
        var panel = NGUITools.FindInParents<UIPanel>(gameObject);
        if (panel != null && panel.transform != transform)
        {
            Vector3 offset = panel.transform.InverseTransformPoint(target.position);
            panel.transform.localPosition -= new Vector3(offset.x, offset.y, 0f);
        }
        if (onCenter != null) onCenter(target.gameObject);
    }
}
