/*
 * Sets the sibling UILabel's bitmap font from a LocalizationFontStyle for the current language,
 * and its font size when the style gives a positive size. This runs once at Start or whenever
 * ApplyFont is called. In the editor it logs a warning when the assigned style reports an error.
 */
using UnityEngine;

namespace DorroNo {
    [RequireComponent(typeof(UILabel))]
    public class UIStyleText : MonoBehaviour {
        public LocalizationFontStyle Style;

        void ApplyFontStyle(string language)
        {
            var label = GetComponent<UILabel>();
            if (Style != null)
            {
                var fontStyle = Style.GetFontStyle(language);
                label.bitmapFont = fontStyle.Font;
                if (fontStyle.FontSize > 0)
                {
                    label.fontSize = fontStyle.FontSize;
                }
                label.SetDirty();
            }
        }

        public void ApplyFont()
        {
            ApplyFontStyle(Localization.language);
        }

        protected void Start()
        {
            ApplyFont();
        }

        protected void OnValidate()
        {
            if (Style != null && Style.HasError())
            {
                Log.Warning("[UIStyleText] Style has error. ({0})", gameObject.name);
            }
        }
    }
}
