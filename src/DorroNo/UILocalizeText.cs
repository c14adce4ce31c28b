/*
 * Extends UILocalize to set the sibling UILabel's bitmap font and size from a
 * LocalizationFontStyle for the current language, then refresh the localized text when a key is
 * set. Start applies this once. UpdateKey swaps the key and looks up its text right away without
 * touching the font.
 */
using UnityEngine;

namespace DorroNo {
    [RequireComponent(typeof(UILabel))]
    public class UILocalizeText : UILocalize {
        public LocalizationFontStyle Style;

        public void UpdateKey(string key)
        {
            this.key = key;
            value = Localization.Get(this.key);
        }

        void ApplyFontStyle(string language)
        {
            var label = GetComponent<UILabel>();
            if (Style != null)
            {
                var fontStyle = Style.GetFontStyle(language);
                label.bitmapFont = fontStyle.Font;
                // A size of 0 or less keeps the label's current font size.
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
            if (!string.IsNullOrEmpty(key))
            {
                value = Localization.Get(key);
            }
        }

        protected void Start()
        {
            ApplyFont();
        }

        protected void OnValidate()
        {
            if (Style != null && Style.HasError())
            {
                Log.Warning("[UILocalizeText] Style has error. ({0})", gameObject.name);
            }
        }
    }
}
