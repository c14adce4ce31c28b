// Stand-in for Sirenix Odin Inspector (Sirenix.OdinInspector): editor-only inspector attributes, which
// have no effect outside the editor, and SerializedMonoBehaviour.
using System;
using UnityEngine;

namespace Sirenix.OdinInspector
{
    public enum ButtonSizes
    {
        Small,
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class BoxGroupAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class HorizontalGroupAttribute : Attribute
    {
        public HorizontalGroupAttribute(float width, float marginLeft, float marginRight, float order)
        {
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class LabelTextAttribute : Attribute
    {
        public LabelTextAttribute(string text)
        {
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class LabelWidthAttribute : Attribute
    {
        public LabelWidthAttribute(float width)
        {
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class HideLabelAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public class TableListAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public class TableColumnWidthAttribute : Attribute
    {
        public TableColumnWidthAttribute(int width)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ButtonAttribute : Attribute
    {
        public ButtonAttribute(ButtonSizes size)
        {
        }

        public ButtonAttribute(string name)
        {
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class DisableInEditorModeAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public class ReadOnlyAttribute : Attribute
    {
    }

    /// <summary>A MonoBehaviour whose fields Odin serializes; here it is a plain MonoBehaviour.</summary>
    public abstract class SerializedMonoBehaviour : MonoBehaviour
    {
    }
}
