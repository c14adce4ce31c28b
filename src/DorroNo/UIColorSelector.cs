/*
 * Tints a widget from a named palette. Colors live in a serialized list; choosing an index,
 * directly or by name through Select, copies that entry's tint onto Target and marks it changed,
 * while Resize, GetColorKeys and IsValidate serve editing and checking the list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DorroNo
{
    [System.Serializable]
    public class NamedColor
    {
        public string Name;

        public Color Tint;

        public override string ToString()
        {
            // Gives the name and the tint as RGBA hex, e.g. "Red:FF0000FF" for opaque red.
            return string.Format("{0}:{1}", Name, ColorUtility.ToHtmlStringRGBA(Tint));
        }
    }

    public class UIColorSelector : MonoBehaviour
    {
        public UIWidget Target;

        public NamedColor[] Items
        {
            get
            {
                // Returns a copy, so editing the array does not change the stored list; the setter
                // replaces the whole list.
                return items.ToArray();
            }

            set
            {
                items.Clear();
                items.AddRange(value);
            }
        }

        public int SelectedIndex
        {
            get
            {
                return m_selectedIndex;
            }
            set
            {
                // Setting the current index again repaints nothing. The index read through Items
                // must lie within the list.
                if (m_selectedIndex != value)
                {
                    m_selectedIndex = value;

                    if (Target != null)
                    {
                        Target.color = Items[value].Tint;
                        Target.MarkAsChanged();
                    }
                }
            }
        }

        [HideInInspector]
        [SerializeField]
        private List<NamedColor> items = null;

        [HideInInspector]
        [SerializeField]
        private int m_selectedIndex = -1;

        public void Select(string key)
        {
            for (int i = 0; i < items.Count; ++i)
            {
                // The first entry whose name matches wins; an unknown key leaves the selection as
                // it is.
                if (items[i].Name == key)
                {
                    SelectedIndex = i;
                    break;
                }
            }
        }

        public void Resize(int size)
        {
            // Trims from the end or appends blank entries until the count matches; e.g. going from
            // 3 to 5 adds two entries with a null name and an all-zero tint.
            while (items.Count != size)
            {
                if (items.Count > size)
                {
                    items.RemoveAt(items.Count - 1);
                }
                else
                {
                    items.Add(new NamedColor());
                }
            }
        }

        public string[] GetColorKeys()
        {
            List<string> results = new List<string>();

            for (int i = 0; i < items.Count; ++i)
            {
                string name = items[i].Name;
                results.Add(name);
            }

            return results.ToArray();
        }

        public bool IsValidate()
        {
            // Returns false at the first repeated name; names must be unique for Select to reach
            // every entry, since it stops at the first match. An empty list counts as valid.
            HashSet<string> names = new HashSet<string>();

            for (int i = 0; i < items.Count; ++i)
            {
                string name = items[i].Name;

                if (names.Contains(name))
                {
                    return false;
                }

                names.Add(name);
            }

            return true;
        }

        protected void OnValidate()
        {
            // Falls back to a widget on the same object when none is assigned.
            if (Target == null)
            {
                Target = GetComponent<UIWidget>();
            }
        }
    }
}
