// Stand-in for NGUI's input controls: UIButton (runs onClick when clicked while enabled), UIToggle
// (a checkbox; nothing here puts toggles in a group), UIProgressBar/UISlider (a 0..1 value) and
// UIInput (a text field).
// The start's `click` sends the "OnClick" message to an object, as NGUI's UICamera does.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    [SerializeField] bool mIsEnabled = true;

    public bool isEnabled
    {
        get { return enabled && mIsEnabled; }
        set { mIsEnabled = value; }
    }

    protected virtual void OnClick()
    {
        if (isEnabled) EventDelegate.Execute(onClick);
    }
}

public class UIToggle : MonoBehaviour
{
    [SerializeField] bool mIsActive;

    public bool value
    {
        get { return mIsActive; }
        set { mIsActive = value; }
    }

    protected void OnClick()
    {
        if (enabled) value = !value;
    }
}

public class UIProgressBar : MonoBehaviour
{
    public delegate void OnDragFinished();

    public Transform thumb;
    public OnDragFinished onDragFinished;

    [SerializeField] float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set { mValue = Mathf.Clamp01(value); }
    }
}

public class UISlider : UIProgressBar
{
}

public class UIInput : MonoBehaviour
{
    public UILabel label;

    [SerializeField] string mValue = "";

    /// <summary>The text typed in; setting it shows it on the label.</summary>
    public string value
    {
        get { return mValue; }
        set
        {
            value = value ?? "";
            if (mValue == value) return;
            mValue = value;
            if (label != null) label.text = value;
        }
    }

    /// <summary>NGUI's selection message (the field takes or loses the keyboard focus); there is no keyboard here.</summary>
    protected void OnSelect(bool selected)
    {
    }
}
