/*
 * Pairs a GameObject with an integer display order; CanConvert looks up UIPanel and Renderer
 * components but returns true regardless of them.
 */
using UnityEngine;

namespace DorroNo
{
    public class DisplayObject
    {
        public GameObject gameObject;
        public int displayOrder;

        public DisplayObject()
        {
        }

        public static bool CanConvert(GameObject obj)
        {
            obj.GetComponent<UIPanel>();
            obj.GetComponent<Renderer>();
            return true;
        }
    }
}
