/*
 * A test harness with button handlers that show sample reward popups and message boxes, cycle the
 * UI language, and grant one pet. ChangeLanguage steps through a fixed list, so repeated clicks
 * move Jp, Us, Kr and back to Jp. It then refreshes the fonts of the localized texts, saves the
 * choice and broadcasts the change.
 */
using System;
using DG.Tweening;
using UnityEngine;
using DorroNo;

public class SampleTutorial : XBehaviour
{
    public int packageIndex = 1;

    private string[] language;
    private int languageIndex;

    protected void Start()
    {
        language =new string[]{"Jp", "Us", "Kr"};
        languageIndex = 0;
    }

    public void OnClickPopup()
    {
        var itemCodes = new int[]{1000, 2000, 1001, 1002, 1003};
        var counts = new int[]{3, 3, 3, 3, 3};

        ShopRewardPopup.Show(itemCodes, counts, null);
    }

    public void CreateRewardPopup()
    {
        // The callback chains two message boxes: the second appears only when the first is
        // dismissed.
        ShopRewardPopup.Show(new int[]{1001, 1002, 1003, 1010001, 140101, 500101}, new int[]{6, 5, 4, 3, 2, 1}, popup =>
        {
            DlgMessageBox.Show(Localization.Get("TEXT_PURCHASE_SUCCESS"), MessageBoxType.Ok, dialog =>
            {
                DlgMessageBox.Show(Localization.Get("TEXT_PURCHASE_SUCCESS"), MessageBoxType.Ok, null, "OK", "TEXT_NOTICE");
            }, "OK", "TEXT_NOTICE");
        });
    }

    public void ChangeLanguage(UILabel buttonLabel)
    {
        var prevLang = Localization.language;

        // Wrapping happens before the read, so after Kr (index 3) the next call uses index 0
        // again.
        if (languageIndex > language.Length - 1)
        {
            languageIndex = 0;
        }

        if (String.IsNullOrEmpty(language[languageIndex]))
        {
            return;
        }

        Localization.language = language[languageIndex];
        // The index now points at the next language, so the debug line shows the next position
        // rather than the one just applied.
        languageIndex++;
        
        Lw.Debug("{0}/{1}, language : {2}", languageIndex, language.Length - 1, Localization.language);

        if (buttonLabel != null)
        {
            buttonLabel.text = "언어 변경 -" + Localization.language;
        }

        // FindObjectsOfType returns only active objects, so inactive localized texts keep their
        // old font.
        var uiLocalizeTexts = FindObjectsOfType<UILocalizeText>();
        
        foreach (var uiLocalizeText in uiLocalizeTexts)
        {
            uiLocalizeText.ApplyFont();
        }
        
        PlayerPrefs.SetString("Language", Localization.language);
        

        SendEvent(EventId.Changed_Language, new GameEventArgs()
        {
            {"PrevLang", prevLang},
            {"CurrLang", Localization.language}
        });
    }

    public void CreateDlgPackagePopup()
    {

    }

    public void AddPet()
    {
        var playerPet = GameApp.User.FindPlayerPet(500101);

        // The item is added only when the pet is not yet owned, so repeated calls do not duplicate
        // it.
        if (!playerPet.IsOwned)
        {
            GameApp.User.AddItem(500101, 1);
        }
    }
}
