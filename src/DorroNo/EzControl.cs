/*
 * Instantiates UI prefabs and looks up typed child controls by name. With a parent, the prefab is
 * created under that control; without one, it goes under the scene's UIRoot. Create returns the
 * prefab root's component of type T, so that component must sit on the root object.
 */
using UnityEngine;

namespace DorroNo
{
    public abstract class EzControl : XBehaviour
    {
        public static T Create<T>(string prefabName, EzControl parent = null) where T : EzControl
        {
            GameObject control;
            // Unity's bool conversion on UnityEngine.Object treats a destroyed parent as absent,
            // so the control is then placed under UIRoot.
            if (parent)
            {
                control = ResourceManager.Instantiate(prefabName, parent.transform);
            }
            else
            {
                var uiroot = FindObjectOfType<UIRoot>();
                control = ResourceManager.Instantiate(prefabName, uiroot.transform);
            }

            return control.GetComponent<T>();
        }

        /// <summary>
        /// Returns null, with a warning, both when no direct or path-named child matches and when
        /// the child lacks a T component.
        /// </summary>
        public T FindChild<T>(string name) where T : EzControl
        {
            var child = gameObject.transform.Find(name);
            if (child)
            {
                var component = child.gameObject.GetComponent<T>();
                if (component)
                {
                    return component;
                }
                else
                {
                    Log.Warning("Control found but not exist component, {0}({1})", name, typeof(T).Name);
                    return null;
                }
            }
            else
            {
                Log.Warning("Control child not found, {0}", name);
                return null;
            }
        }

        /// <summary>
        /// The control is deactivated around the reparent, so its disable and enable callbacks run
        /// with the new parent already in place.
        /// </summary>
        public void SetParent(EzControl control)
        {
            gameObject.SetActive(false);
            transform.SetParent(control.transform);
            gameObject.SetActive(true);
        }
    }
}
