using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;

#if UNITY_EDITOR
using DorroNo;
#endif

public class EditorPlayer : SerializedMonoBehaviour
{
    public class ContentDef
    {
        [TableColumnWidth(50)]
        public bool Enable;
        public string Define;
    }

    [TableList]
    public List<ContentDef> contentDefines = new List<ContentDef>();

    public bool IsEditorEnabledContent(string contentName)
    {
        return false;
    }

    protected void OnEnable()
    {
    }

    protected void OnDisable()
    {
    }
}
