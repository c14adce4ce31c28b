/*
 * Slides a quest-completion banner in, shows the localized quest text, and slides it back out
 * after a countdown. Show finds an instance in the scene and calls ShowText, which stores the
 * duration, runs Open and fills the label. Open starts the CoPlay countdown only when none is
 * running, and CoPlay calls Close when the countdown ends.
 */
using System.Collections;
using UnityEngine;
using DorroNo;
using DataModel;

//임무완료 알림 : 전체 와 Sub 둘다 같은 형태
// 지상 임무는 메인씬에서 대기 (서브씬에 임무 컴포넌트는 있어도 의미 X )
public class CompletionNotice : XBehaviour
{
    public UILabel contentLabel;
    public TweenPosition tween;
    public float tweenStartY;
    public float tweenEndY;

    private bool m_isOpened;
    private float m_duration;
    private Coroutine m_coroutine;

    public static void Show(int questTID, int questLv, float duration = 5f)
    {
        CompletionNotice completeNotice = FindObjectOfType<CompletionNotice>();
        if (completeNotice != null)
        {
            completeNotice.ShowText(questTID, questLv, duration);
        }
    }

    public void Open()
    {
        m_isOpened = true;

        tween.from = new Vector3(0, tweenStartY);
        tween.to = new Vector3(0, tweenEndY);
        tween.ResetToBeginning();
        tween.enabled = true;

        // While a countdown is already running, a new ShowText only overwrites m_duration, so it
        // stretches or shortens that countdown instead of starting a second one.
        if (m_coroutine == null)
        {
            m_coroutine = StartCoroutine(CoPlay());
        }
    }

    public void Close()
    {
        if (m_isOpened == false)
            return;
            
        m_isOpened = false;

        tween.from = new Vector3(0, tweenEndY);
        tween.to = new Vector3(0, tweenStartY);
        tween.ResetToBeginning();
        tween.enabled = true;
    }

    /// <summary>
    /// Snaps the tween target back to the start Y without animating; a running countdown is left
    /// going.
    /// </summary>
    public void CloseImmediately()
    {
        if (tween != null)
        {
            tween.gameObject.transform.localPosition = new Vector3(0, tweenStartY);
            tween.ResetToBeginning();
            tween.enabled = false;
            m_isOpened = false;
        }
    }

    public void ShowText(int questTID, int questLv, float duration)
    {
        m_duration = duration;

        // The banner opens before the data lookup, so when either row is missing the label keeps
        // its previous text.
        Open();

        int key = TypeID.MakeQuestLevelTID(questTID, questLv);
        DataModel.QuestData questData = FindData<DataModel.QuestData>(questTID);
        DataModel.QuestLevelData questLevelData = FindData<DataModel.QuestLevelData>(key);

        if (questData == null || questLevelData == null)
            return;

        contentLabel.text = string.Format(Localization.Get(questData.NameKey, true), ValueTypeEx.ToPriceString(questLevelData.Params));
    }

    private IEnumerator CoPlay()
    {
        // Counts down in whole seconds, so fractional durations round up: 2.5 becomes 1.5, then
        // 0.5, then -0.5, and the banner closes after 3 seconds.
        while (m_duration > 0f)
        {
            yield return new WaitForSeconds(1f);
            m_duration--;
        }

        Close();
        m_coroutine = null;
    }
}
