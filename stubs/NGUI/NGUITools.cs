// Stand-in for NGUI's EventDelegate (a callback or a target + method name, run by the controls),
// NGUITools (AddChild, FindInParents) and UICamera (the NGUI event camera's statics: the current
// touch, the last event position, the touch-count hook).
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();

    readonly Callback m_callback;
    readonly MonoBehaviour m_target;
    readonly string m_methodName;

    public EventDelegate(Callback call)
    {
        m_callback = call;
    }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        m_target = target;
        m_methodName = methodName;
    }

    /// <summary>Runs the callback, or the named method of the target (as the engine calls a method by name).</summary>
    public bool Execute()
    {
        if (m_callback != null)
        {
            m_callback();
            return true;
        }
        if (m_target == null || string.IsNullOrEmpty(m_methodName)) return false;
        Engine.CallByName(m_target, m_methodName, null, false);
        return true;
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (var del in list.ToArray())
            if (del != null) del.Execute();
    }
}

public static class NGUITools
{
    /// <summary>Instantiates prefab under parent with a reset local transform.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        var go = Object.Instantiate(prefab);
        if (go != null && parent != null)
        {
            var t = go.transform;
            t.SetParent(parent.transform, false);
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    /// <summary>The first T on go or above it.</summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        for (var t = go.transform; t != null; t = t.parent)
        {
            var comp = t.GetComponent<T>();
            if (comp != null) return comp;
        }
        return null;
    }

    internal static List<Transform> ActiveChildren(Transform parent)
    {
        var list = new List<Transform>();
        for (int i = 0; i < parent.childCount; i++)
        {
            var t = parent.GetChild(i);
            if (t.gameObject.activeSelf) list.Add(t);
        }
        return list;
    }
}

public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public Vector2 pos;
    }

    public delegate int GetTouchCountCallback();

    /// <summary>The touch being processed; the stand-in input (EasyTouch.SimulateTap) moves it.</summary>
    public static MouseOrTouch currentTouch = new MouseOrTouch();
    public static Vector2 lastEventPosition;
    public static GetTouchCountCallback GetInputTouchCount;

    /// <summary>The camera of the first UICamera in the scene, else the main camera.</summary>
    public static Camera mainCamera
    {
        get
        {
            var ui = FindObjectOfType<UICamera>();
            var cam = ui != null ? ui.GetComponent<Camera>() : null;
            return cam != null ? cam : Camera.main;
        }
    }

    /// <summary>The camera that sent the current event: here always mainCamera.</summary>
    public static Camera currentCamera { get { return mainCamera; } }
}
