// Stand-in for SRDebugger (global SRDebug, SROptionsPropertyChanged): the debug service and its panel's
// options tab. It loads itself with the player and puts its trigger, the object "SRDebugger", in the
// scene for good. A click on the trigger opens the panel, "SRDebugger/Options": the public properties and
// parameterless methods of the game's SROptions.Current, found by reflection, one object each under
// "Options/<Category>/<Name>". A click runs a method or flips a bool; a number has children "+" and "-"
// that step it by its Increment within its NumberRange. Each value is logged when shown and when set.
// "Options/Close" or HideDebugPanel closes the panel.
using System;
using System.ComponentModel;
using System.Reflection;
using UnityEngine;

public delegate void SROptionsPropertyChanged(object sender, string propertyName);

public static class SRDebug
{
    private static readonly SRDebugService s_instance = new SRDebugService();

    public static SRDebugService Instance
    {
        get { return s_instance; }
    }

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
    private static void Init()
    {
        s_instance.HideDebugPanel();
        s_instance.Trigger = new GameObject("SRDebugger");
        UnityEngine.Object.DontDestroyOnLoad(s_instance.Trigger);
        SRDebugControl.Add(s_instance.Trigger, s_instance.ShowDebugPanel);
    }
}

public class SRDebugService
{
    private GameObject m_panel;

    internal GameObject Trigger { get; set; }

    internal SRDebugService()
    {
    }

    internal void ShowDebugPanel()
    {
        if (m_panel != null)
            return;
        m_panel = Child(Trigger, "Options");
        object options = Options;
        foreach (MemberInfo member in options.GetType().GetMembers(BindingFlags.Instance | BindingFlags.Public))
        {
            var property = member as PropertyInfo;
            var method = member as MethodInfo;
            if (property != null && property.CanRead && property.CanWrite)
            {
                Debug.Log("[SRDebugger] " + property.Name + " = " + property.GetValue(options));
                if (property.PropertyType == typeof(bool))
                    AddOption(member, () => SetValue(property, !(bool)property.GetValue(options)));
                else
                {
                    GameObject number = AddOption(member, null);
                    SRDebugControl.Add(Child(number, "+"), () => Step(property, 1));
                    SRDebugControl.Add(Child(number, "-"), () => Step(property, -1));
                }
            }
            else if (method != null && !method.IsSpecialName && method.DeclaringType == options.GetType() && method.GetParameters().Length == 0)
                AddOption(member, () => method.Invoke(options, null));
        }
        SRDebugControl.Add(Child(m_panel, "Close"), HideDebugPanel);
    }

    public void HideDebugPanel()
    {
        if (m_panel != null)
            UnityEngine.Object.Destroy(m_panel);
        m_panel = null;
    }

    private GameObject AddOption(MemberInfo member, Action click)
    {
        var category = member.GetCustomAttribute<CategoryAttribute>();
        Transform group = m_panel.transform.Find(category != null ? category.Category : "Default");
        GameObject option = Child(group != null ? group.gameObject : Child(m_panel, category != null ? category.Category : "Default"), member.Name);
        if (click != null)
            SRDebugControl.Add(option, click);
        return option;
    }

    private static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    /// <summary>The game's SROptions.Current.</summary>
    private static object Options
    {
        get { return Engine.FindType("SROptions").GetProperty("Current").GetValue(null); }
    }

    private static void Step(PropertyInfo property, int direction)
    {
        double value = Convert.ToDouble(property.GetValue(Options)) + direction * Attribute(property, "IncrementAttribute", "Increment", 1.0);
        value = Math.Max(Attribute(property, "NumberRangeAttribute", "Min", double.MinValue), Math.Min(Attribute(property, "NumberRangeAttribute", "Max", double.MaxValue), value));
        SetValue(property, Convert.ChangeType(value, property.PropertyType));
    }

    /// <summary>A field of the property's attribute of SROptions (NumberRange, Increment), or the default.</summary>
    private static double Attribute(PropertyInfo property, string attribute, string field, double otherwise)
    {
        foreach (object a in property.GetCustomAttributes(false))
            if (a.GetType().Name == attribute)
                return (double)a.GetType().GetField(field).GetValue(a);
        return otherwise;
    }

    private static void SetValue(PropertyInfo property, object value)
    {
        property.SetValue(Options, value);
        Debug.Log("[SRDebugger] " + property.Name + " = " + property.GetValue(Options));
    }
}

/// <summary>A control of the panel: its click (the OnClick message) runs the action.</summary>
internal class SRDebugControl : MonoBehaviour
{
    private Action m_click;

    internal static void Add(GameObject go, Action click)
    {
        go.AddComponent<SRDebugControl>().m_click = click;
    }

    private void OnClick()
    {
        m_click();
    }
}
