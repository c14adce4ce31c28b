/*
 * Handles agreement to the terms of use and the privacy statement. NeedAgreement compares the
 * saved PlayerPrefs value with a "language-version" string, so changing either the language or
 * kTermsOfUseVersion asks again. OnInit sets Result to Cancel and loads two language-specific text
 * files into UITables, one label per paragraph. OnClickOK requires both toggles to be on, saves
 * the current string and closes with OK; otherwise it shows an error message.
 */
using System.Collections;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DorroNo;

public class DlgTerms : EzDialog
{
    public UIToggle toggleAgreement_1;
    public UIToggle toggleAgreement_2;
    public GameObject tableItemPrefab;
    public UITable table_1;
    public UITable table_2;

    /// <summary>
    /// 이용약관 동의 버전
    /// </summary>
    public const int kTermsOfUseVersion = 3;      // 변경이 있을 경우 버전을 변경해 주시기 바랍니다.

    /// <summary>
    /// 이용약관 확인 요구 여부 확인
    /// </summary>
    /// <returns>true : 필요함. flase : 필요없음.</returns>
    public static bool NeedAgreement()
    {
        // The default is null when nothing has been saved, so it never equals the built string and
        // a first run always needs agreement.
        string versionSaved    = PlayerPrefs.GetString("UserAgreementVersion", null);
        string versionRequired = GetPlayerPrefsAgreementVersionValue();

        if (versionSaved != versionRequired)
        {
            Log.Trace("kTermsOfUseVersion - Require:{0}, Saved:{1}", versionRequired, versionSaved);
            return true;
        }
        return false;
    }

    private static string GetPlayerPrefsAgreementVersionValue()
    {
        // With language "Kr" the value is "Kr-3".
        return string.Format("{0}-{1}", Localization.language, kTermsOfUseVersion);
    }

    public static void Show(UnityAction<EzDialog> closeListener = null)
    {
        DlgTerms dlg = EzUI.OpenDialog<DlgTerms>("CP_DlgTerms", closeListener);
        dlg.SetDataSource(new Hashtable());
    }

    public override void SetDataSource(Hashtable dataSource)
    {
    }

    public void OnClickOK()
    {
        if (toggleAgreement_1.value && toggleAgreement_2.value)
        {
            // Saves the same string that NeedAgreement compares, so the dialog is not required
            // again until the language or version changes.
            PlayerPrefs.SetString("UserAgreementVersion", GetPlayerPrefsAgreementVersionValue());
            Result = DialogResult.OK;
            Close();
        }
        else
        {
            DlgMessageBox.Show(Localization.Get("ERR_NEED_USER_AGREEMENT"), MessageBoxType.Ok);
        }
    }

    /// <summary>
    /// 이용약관 파일 이름을 가져옵니다.
    /// </summary>
    /// <returns>이용약관 파일 이름</returns>
    private string GetTermsFileName()
    {
        // Any language other than "Kr" or "Jp" falls back to "Us"; "Jp" gives "TermOfUse_Jp.txt".
        string countryCode = "Us";
        if (Localization.language == "Kr")
        {
            countryCode = "Kr";
        }
        else if (Localization.language == "Jp")
        {
            countryCode = "Jp";
        }

        return string.Format("TermOfUse_{0}.txt", countryCode);
    }

    /// <summary>
    /// 개인정보 처리방침 파일이름을 가져옵니다.
    /// </summary>
    /// <returns>개인정보 처리방침 파일이름</returns>
    private string GetPrivacyFileName()
    {
        // The platform part is always "aos", so "Kr" gives "PrivacyStatement_Kr_aos.txt".
        string platformName = "aos";
        string countryCode = "Us";

        if (Localization.language == "Kr")
        {
            countryCode = "Kr";
        }
        else if (Localization.language == "Jp")
        {
            countryCode = "Jp";
        }

        return string.Format("PrivacyStatement_{0}_{1}.txt", countryCode, platformName);
    }

    /// <summary>
    /// 이용약관을 로드합니다.
    /// </summary>
    private void LoadText(UITable table, string fileName)
    {
        // Clears the entries from an earlier load before adding new ones.
        var childs = table.GetChildList();
        foreach (var child in childs)
        {
            Destroy(child.gameObject);
        }

        // Collects the lines of the current paragraph until a blank line ends it.
        StringBuilder textBuilder = new StringBuilder(8192);

        {
            var textAsString = ResourceManager.ReadAllText(fileName);
            if (textAsString == null)
            {
                Log.Error("File not found, {0}", fileName);
                // If the file is missing, the old entries are already gone, so the table is left
                // empty.
                return;
            }
            // CRLF line endings are turned into LF before the text is split into lines.
            textAsString = textAsString.Replace("\r\n", "\n");
            using (TextReader reader = new StringReader(textAsString))
            {
                while (reader.Peek() != -1)
                {
                    string oneline = reader.ReadLine();
                    // Non-blank lines join the paragraph. A blank line turns it into a label
                    // followed by an empty spacer entry. "A\nB\n\nC" gives label "A\nB", a spacer,
                    // then label "C" after the loop. Consecutive blank lines each add an empty
                    // label plus a spacer.
                    if (oneline.Trim().Length > 0)
                    {
                        textBuilder.AppendLine(oneline);
                    }
                    else
                    {
                        GameObject label = NGUITools.AddChild(table.gameObject, tableItemPrefab);
                        UILabel termLabel = label.GetComponent<UILabel>();
                        termLabel.text = textBuilder.ToString().Trim();
                        // Empties the builder so the next paragraph starts fresh.
                        textBuilder.Remove(0, textBuilder.Length);

                        // 빈 아이템 추가
                        NGUITools.AddChild(table.gameObject, tableItemPrefab);
                    }
                }

                // 마지막 문단 추가
                if (textBuilder.Length > 0)
                {
                    GameObject lastLabel = NGUITools.AddChild(table.gameObject, tableItemPrefab);
                    lastLabel.GetComponent<UILabel>().text = textBuilder.ToString().Trim();
                }
                // Lays out the new entries in the table.
                table.Reposition();
            }
        }
    }

    protected override void OnInit()
    {
        base.OnInit();
        // Starts as Cancel; only OnClickOK changes Result, to OK.
        Result = DialogResult.Cancel;
        string termsFileName = GetTermsFileName();
        string privacyFileName = GetPrivacyFileName();

        LoadText(table_1, termsFileName);
        LoadText(table_2, privacyFileName);
    }

    protected override void OnOpened()
    {
        base.OnOpened();
    }

    protected override void OnOpening()
    {
        SendEvent((int)GameEventId.UI_TOUCHBLOCK_ON);
    }

    protected override void OnClosing()
    {
        SendEvent((int)GameEventId.UI_TOUCHBLOCK_OFF);
    }
}
