// Stand-in for NGUI's UIRect and UIWidget: the base of every NGUI element. Widgets keep their
// color, alpha, depth and size for the game to read back; nothing is drawn headless.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }

    /// <summary>The alpha multiplied by the alphas of the NGUI elements above this one.</summary>
    public float finalAlpha
    {
        get
        {
            float a = alpha;
            var parent = transform.parent;
            var rect = parent != null ? NGUITools.FindInParents<UIRect>(parent.gameObject) : null;
            return rect != null ? a * rect.finalAlpha : a;
        }
    }
}

public class UIWidget : UIRect
{
    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected int mDepth;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;

    public Material material;

    public virtual Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    public override float alpha
    {
        get { return mColor.a; }
        set { var c = mColor; c.a = value; color = c; }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    public int width
    {
        get { return mWidth; }
        set { mWidth = value; }
    }

    public int height
    {
        get { return mHeight; }
        set { mHeight = value; }
    }

    /// <summary>Enabled, active in the hierarchy and not fully transparent.</summary>
    public bool isVisible
    {
        get { return enabled && gameObject.activeInHierarchy && finalAlpha > 0.001f; }
    }

    /// <summary>The widget's rectangle in its own space (centred on its position).</summary>
    public Bounds CalculateBounds()
    {
        return new Bounds(Vector3.zero, new Vector3(mWidth, mHeight, 0f));
    }

    // Geometry is rebuilt on the next draw in NGUI; headless there is no geometry to rebuild.
    public virtual void MarkAsChanged() { }
    public void SetDirty() { MarkAsChanged(); }

    /// <summary>Rounds the position to whole pixels and the scale to 1, keeping its sign.</summary>
    public virtual void MakePixelPerfect()
    {
        var p = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z));
        var s = transform.localScale;
        transform.localScale = new Vector3(Mathf.Sign(s.x), Mathf.Sign(s.y), 1f);
    }
}
