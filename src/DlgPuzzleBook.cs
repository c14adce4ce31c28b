/*
 * Shows a scrollable puzzle book of stages. SetDataSource fills the scroll, applies its current
 * selection and, after a stage clear, may hide the cancel button. Each selection sets the button
 * state and piece count from the player's record for the stage one TID below, stores
 * TargetStageTID and refreshes the stage name. The explore button works through the event bus:
 * NotifyGoToNextStage sends UI_PUZZLE_EXPLORER_CLICK, and this dialog's own listener sets Result
 * to Yes and closes. OnClosed then broadcasts TargetStageTID. The scroll selection is subscribed
 * only from OnOpened to OnClosed.
 */
using System.Collections;
using DataModel;
using UnityEngine;
using UnityEngine.Events;
using DorroNo;

public class DlgPuzzleBook : EzDialog
{
    public UIButton cancel;
    public UIButton moveStage;
    public UCScrollPuzzle scroll;
    public UILabel OwningCountLabel;
    public UILabel buttonLabel;
    public UILabel StageName;
    public GameObjectSelector Selector;
    /// <summary>
    /// The last selection that passed the stage check. It is sent as "StageTID" with the closed
    /// event.
    /// </summary>
    public int TargetStageTID { get; set; }

    public static void Show(bool isClearStage = false, UnityAction<EzDialog> closeListener = null)
    {
        DlgPuzzleBook dlg = EzUI.OpenDialog<DlgPuzzleBook>("CP_DlgPuzzleBook", closeListener);
        dlg.SetDataSource(new Hashtable()
        {
            {"isClearStage", isClearStage}
        });
    }

    public void NotifyCloseButton()
    {
        Result = DialogResult.Cancel;
        Close();
    }

    public void NotifyGoToNextStage()
    {
        // This does not close directly: HandleClickPuzzleExplorer, registered in OnInit, receives
        // this event and closes the dialog.
        SendEvent((int)GameEventId.UI_PUZZLE_EXPLORER_CLICK);
    }

    public override void SetDataSource(Hashtable dataSource)
    {
        scroll.SetDataSource();

        // Applies the scroll's current selection directly, so the labels match it before any
        // selection event arrives.
        OnItemSelectionChanged(scroll.SelectedItem.TID);

        bool isClearStage = HashtableEx.GetValue<bool>(dataSource, "isClearStage", false);
        if (!isClearStage)
            return;

        if (cancel == null)
            return;

        // The cancel button is hidden only when all of these hold: the dialog opened after a stage
        // clear, the button exists, and the player's current stage TID is below 400013.
        if (GameApp.User.CurrentStageTID >= 400013)
            return;

        ComponentEx.SetActive(cancel, false);
    }

    protected override void OnInit()
    {
        base.OnInit();

        AddEventListener((int)GameEventId.UI_PUZZLE_EXPLORER_CLICK, HandleClickPuzzleExplorer);
        AddEventListener((int)GameEventId.LOCALE_CHANGED, HandleLocaleChanged);
    }

    protected override void OnRelease()
    {
        base.OnRelease();

        // Removes the listeners added in OnInit.
        RemoveEventListeners();
    }

    protected override void OnOpening()
    {
        SendEvent((int)GameEventId.UI_TOUCHBLOCK_ON);
    }

    protected override void OnClosing()
    {
        SendEvent((int)GameEventId.UI_TOUCHBLOCK_OFF);
    }

    protected override void OnOpened()
    {
        SendEvent((int)GameEventId.UI_PUZZLE_DIALOG_OPENED);

        scroll.OnItemSelectionChanged += OnItemSelectionChanged;
    }

    protected override void OnClosed()
    {
        GameEventArgs args = new GameEventArgs();
        args.Add("StageTID", TargetStageTID);
        SendEvent((int)GameEventId.UI_PUZZLE_DIALOG_CLOSED, args);

        scroll.OnItemSelectionChanged -= OnItemSelectionChanged;
    }

    protected void OnItemSelectionChanged(int stageTID)
    {
        if (!TypeID.IsStage(stageTID))
        {
            Lw.Warning("스테이지가 아닌 TID가 선택되었습니다. ID : {0}", stageTID);
            return;
        }

        Lw.Debug("Selection changed. ({0})", stageTID);

        // Ownership is read from the player's record for the TID one below the selected stage.
        PlayerStage playerStage = GameApp.User.FindPlayerStage(stageTID - 1);
        if (playerStage != null)
        {
            int owningCount = playerStage.OwningPuzzlePieces.Length;
            // With 9 or more pieces, or on the first stage, the complete state is shown (selector
            // 1) without a count. With 5 pieces, selector 0 is shown with "5/9".
            if (owningCount >= 9 || stageTID == TypeID.FirstStageTID)
            {
                Selector.SelectedIndex  = 1;
                OwningCountLabel.text   = string.Empty;
                // Moving is disabled only when the selected stage is already the player's current
                // stage.
                moveStage.isEnabled     = (stageTID == GameApp.User.CurrentStageTID) ? false : true;
                buttonLabel.color       = Color.white;
            }
            else
            {
                Selector.SelectedIndex  = 0;
                // In this branch moveStage and buttonLabel are not changed and keep their state
                // from the previous selection.
                OwningCountLabel.text   = string.Format("{0}/9", owningCount);
            }
        }
        else
        {
            // With no record for the stage below, the selection is treated the same as the
            // complete case.
            Selector.SelectedIndex  = 1;                            // Complete Button
            OwningCountLabel.text   = string.Empty;                 // 수량을 숨김
            moveStage.isEnabled     = (stageTID == GameApp.User.CurrentStageTID) ? false : true;
            buttonLabel.color       = Color.white;
        }

        TargetStageTID = stageTID;

        UpdateStageName();
    }

    private void UpdateStageName()
    {
        StageData stageData = FindData<StageData>(TargetStageTID);
        if (stageData != null)
        {
            // The first stage shows only its name; other stages show "name - description".
            if (TargetStageTID == TypeID.FirstStageTID)
            {
                StageName.text = Localization.Get(stageData.NameKey);
            }
            else
            {
                StageName.text = Localization.Get(stageData.NameKey) + " - " + Localization.Get(stageData.DescKey);
            }
        }
    }

    /// <summary>
    /// Re-localizes the stage name when the language changes.
    /// </summary>
    private void HandleLocaleChanged(object sender, GameEventArgs e)
    {
        UpdateStageName();
    }

    private void HandleClickPuzzleExplorer(object sender, GameEventArgs e)
    {
        Result = DialogResult.Yes;
        Close();
    }
}
