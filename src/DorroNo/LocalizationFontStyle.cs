/*
 * Asset data that picks a UI font and size for each language, with Default as the fallback.
 * GetFontStyle returns the first item whose Language matches exactly. HasError validates the
 * asset, logs a warning naming the asset, and stops at the first problem it finds.
 */
using UnityEngine;

namespace DorroNo
{
    [System.Serializable]
    public class FontStyle
    {
        public UIFont Font;
        public int FontSize;
    }

    [System.Serializable]
    public class LocalizationFontStyleItem : FontStyle
    {
        public string Language;
    }

    public class LocalizationFontStyle : ScriptableObject
    {
        public FontStyle Default;
        public LocalizationFontStyleItem[] Items;

        public FontStyle GetFontStyle(string language)
        {
            // The comparison is exact and case-sensitive; when a language appears twice, the
            // earlier item wins.
            for (int i = 0; i < Items.Length; i++) {
                var item = Items[i];
                if (item.Language == language) {
                    return item;
                }
            }

            return Default;
        }

        /// <summary>
        /// Returns true on the first problem found; only the presence of fonts and language names
        /// is checked, not FontSize.
        /// </summary>
        public bool HasError()
        {
            if (Default == null) {
                Log.Warning("[LocalizationFontStyle] Default not exist. ({0})", this.name);
                return true;
            }

            if (Default.Font == null) {
                Log.Warning("[LocalizationFontStyle] Default.Font not exist. ({0})", this.name);
                return true;
            }

            for (int i = 0; i < Items.Length; i++) {
                var item = Items[i];
                if (string.IsNullOrEmpty(item.Language)) {
                    Log.Warning("[LocalizationFontStyle] item.Language is null. ({0}, Item index:{1})", this.name, i);
                    return true;
                }

                if (item.Font == null) {
                    Log.Warning("[LocalizationFontStyle] item.Font is null. ({0}, Item index:{1})", this.name, i);
                    return true;
                }
            }
            return false;
        }
    }
}
