/*
 * Shows the current language on a label and applies a new choice from a popup list. Start maps the
 * Localization code to a display name; PopupListValueChanged maps the label text back to a code.
 * It stores the code in PlayerPrefs, tags it in OneSignal, broadcasts the old and new codes, and
 * then reapplies fonts to the UI under the root.
 */
using Mediation;
using UnityEngine;
using DorroNo;

public class UCHudLanguage : XBehaviour {
    public UILabel label;

    protected void Start() {
        switch (Localization.language) {
        case "Kr": label.text = "Korean"; break;
        case "Us": label.text = "English"; break;
        case "Jp": label.text = "Japanese"; break;
        default: label.text = "Language"; break;
        }
    }

    /// <summary>
    /// Reads the label text as the selected item. An unknown name returns before anything is saved
    /// or sent, so the language stays unchanged.
    /// </summary>
    public void PopupListValueChanged() {
        string prevLang = Localization.language;

        switch (label.text) {
        case "Korean": Localization.language = "Kr"; break;
        case "English": Localization.language = "Us"; break;
        case "Japanese": Localization.language = "Jp"; break;
        default: return;
        }

        PlayerPrefs.SetString("Language", Localization.language);
        OneSignal.SendTag("Language", Localization.language);

        const int EVT_LANGUAGE_CHANGED = 4701;
        GameEventArgs args = new GameEventArgs();
        args.Add("PrevLang", prevLang);
        args.Add("CurrLang", Localization.language);
        SendEvent(EVT_LANGUAGE_CHANGED, args);

        this.ApplyFont();
    }

    /// <summary>
    /// Passing true includes inactive children, so hidden labels also get the font for the new
    /// language.
    /// </summary>
    private void ApplyFont() {
        UIRoot uiRoot = FindObjectOfType<UIRoot>();

        if (uiRoot == null) {
            return;
        }

        var uiLabels = uiRoot.GetComponentsInChildren<UILocalizeText>(true);
        if (uiLabels != null) {
            foreach (var uiLabel in uiLabels) {
                uiLabel.ApplyFont();
            }
        }

        var styleText = uiRoot.GetComponentsInChildren<UIStyleText>(true);
        if (styleText != null) {
            foreach (var item in styleText) {
                item.ApplyFont();
            }
        }
    }
}
