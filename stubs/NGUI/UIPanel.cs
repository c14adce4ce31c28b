// Stand-in for NGUI's UIPanel (a group of widgets with its own alpha, depth and sorting) and UIRoot
// (the top of an NGUI hierarchy, with its manual screen size).
using UnityEngine;

public class UIPanel : UIRect
{
    [SerializeField] float mAlpha = 1f;
    [SerializeField] int mDepth;

    public string sortingLayerName;
    public int sortingOrder;
    public bool useSortingOrder;

    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    // NGUI rebuilds the panel's draw calls; headless there are none.
    public void SetDirty() { }
}

public class UIRoot : MonoBehaviour
{
    public int manualWidth = 1280;
    public int manualHeight = 720;
    /// <summary>Root units per screen pixel: the manual height over the screen's.</summary>
    public float pixelSizeAdjustment { get { return (float)manualHeight / Screen.height; } }

    /// <summary>Sends the message to every object under every UIRoot.</summary>
    public static void Broadcast(string funcName)
    {
        foreach (var root in FindObjectsOfType<UIRoot>())
            root.BroadcastMessage(funcName, SendMessageOptions.DontRequireReceiver);
    }
}
