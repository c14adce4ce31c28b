// Stand-in for NGUI's UILabel (text widget), UIFont and NGUIText.Alignment: the label keeps its
// text (which the start's `show` prints), font, size and alignment.
using UnityEngine;

public class UILabel : UIWidget
{
    [SerializeField] string mText = "";
    [SerializeField] UIFont mFont;
    [SerializeField] int mFontSize = 16;
    [SerializeField] NGUIText.Alignment mAlignment = NGUIText.Alignment.Automatic;

    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; }
    }

    public UIFont bitmapFont
    {
        get { return mFont; }
        set { mFont = value; }
    }

    public int fontSize
    {
        get { return mFontSize; }
        set { mFontSize = value; }
    }

    public NGUIText.Alignment alignment
    {
        get { return mAlignment; }
        set { mAlignment = value; }
    }
}

public class UIFont : MonoBehaviour
{
    /// <summary>The dynamic font behind this bitmap font, if any.</summary>
    public Font dynamicFont;
}

public static class NGUIText
{
    public enum Alignment { Automatic, Left, Center }
}
