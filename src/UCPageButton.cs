using DG.Tweening;
using UnityEngine;
using DorroNo;

public class UCPageButton : XBehaviour {

    #region Field
    public int pageIndex;
    public GameObject noticeMark;
    public UIButton button;
    #endregion

    #region Method

    public void OnNotifyDisabledButtonClick()
    {
        // This click handler is for the disabled state; the 2.3 is handed to GameNotice.Show.
        GameNotice.Show(Localization.Get("SYS_ERR_USE_ITEM_IN_TUTORIAL", true), 2.3f);
    }
    #endregion

    #region Override
    protected override void OnInit()
    {
        AddEventListener(GameEvents.ToySkinNoticeMarkEnabled,
            HandleNoticeMarkEnabled);

        AddEventListener(GameEvents.ToySkinNoticeMarkDisabled,
            HandleNoticeMarkDisabled);

        AddEventListener(GameEvents.StageActiveStageChanged,
            HandleActiveStageChanged);
    }

    /// <summary>
    /// Only the page index is sent, so the listener decides which window to open.
    /// </summary>
    protected void OnClick()
    {
        int menuGetPageWindow = GameEvents.MenuGetPageWindow;
        GameEventArgs uiArgs = new GameEventArgs();
        uiArgs.Add(GameEventArgsDefine.PageIndex, pageIndex);

        this.SendEvent(menuGetPageWindow, uiArgs);
    }

    protected void OnEnable()
    {
        // This runs on each enable, so the tutorial state is checked again every time the tab bar
        // appears.
        if(GameApp.User.IsClearTutorial())
        {
            EnablePageButtonByTutorial();
        }
        else
        {
            DisablePageButtonByTutorial();
        }
    }

    private void DisablePageButtonByTutorial()
    {
        if(button == null)
        {
            return;
        }

        // The extra button is only turned on when it is off, so repeated enables do nothing.
        if(button.gameObject.activeSelf)
        {
            return;
        }

        // Only pages 4 and 5 are locked during the tutorial; the active button covers them and
        // takes the locked click.
        switch(pageIndex)
        {
            case 4:
            case 5:
                button.SetActive(true);
                break;
        }
    }

    private void EnablePageButtonByTutorial()
    {
        if(button == null)
        {
            return;
        }

        // The unlock plays only while the cover button is still active, so the shake and effect
        // run once per unlock.
        if(!button.gameObject.activeSelf)
        {
            return;
        }

        switch(pageIndex)
        {
            case 4:
            case 5:
                PerformWithDelay(1, () =>
                {
                    button.SetActive(false);
                    // The click handlers are cleared along with hiding the button, so a late tap
                    // cannot show the tutorial notice.
                    button.onClick.Clear();

                    transform.DOShakeScale(0.5f, 0.4f, 8, 90)
                        .OnComplete(() =>
                        {
                            // The scale is reset when the shake finishes, so the shake leaves no
                            // lasting scale change.
                            transform.localScale = Vector3.one;
                        });

                    int fx = GameEvents.FxUnlock;
                    GameEventArgs fxArgs = new GameEventArgs();
                    fxArgs.Add(GameEventArgsDefine.FxPos,
                        transform.position);

                    this.SendEvent(fx, fxArgs);

                }, 1);
                
                break;
        }
    }

    private void HandleNoticeMarkEnabled(object sender, GameEventArgs e)
    {
        int itemId = e.GetValue<int>(GameEventArgsDefine.ItemID);

        // Integer division by ten gives the category: item 43 maps to page 4.
        itemId = itemId / 10;   // Category

        if(itemId != pageIndex)
        {
            return;
        }

        if (noticeMark == null)
        {
            return;
        }
        noticeMark.SetActive(true);
    }

    private void HandleNoticeMarkDisabled(object sender, GameEventArgs e)
    {
        int itemId = e.GetValue<int>(GameEventArgsDefine.ItemID);

        itemId /= 10;   // Category

        if (itemId != pageIndex)
        {
            return;
        }

        if (noticeMark == null)
        {
            return;
        }
        noticeMark.SetActive(false);
    }

    private void HandleActiveStageChanged(object sender, GameEventArgs e)
    {
        // Only page 0 (unit) and page 3 (quest) update their badge when the stage changes.
        switch (pageIndex)
        {
            case 0:
                UpdateUnitPageNotice();
                break;
            case 3:
                UpdateQuestPageNotice();
                break;
        }
    }

    private void UpdateUnitPageNotice()
    {
        PlayerStage ps = GameApp.User.GetCurrentPlayerStage();
        StageData stageData = this.FindData<StageData>(ps.TID);
        // A null StageData would throw before the unit check, so every current stage needs a data
        // row.
        PlayerSpecialUnit ssu = GameApp.User.FindPlayerSpecialUnit(stageData.SpecialUnitID);

        if(ssu == null)
        {
            noticeMark.SetActive(false);
            return;
        }

        // The badge shows only while the stage's unit is not yet exchanged and enough stars are
        // collected.
        if (!ssu.IsExchanged && ps.IsEnoughStarForExchange())
        {
            noticeMark.SetActive(true);
        }
        else
        {
            noticeMark.SetActive(false);
        }

    }

    private void UpdateQuestPageNotice()
    {
        StageData stageData = this.FindData<StageData>(GameApp.User.CurrentStageTID);

        // The bound is MaxRelicTID + 1, so the range includes MaxRelicTID itself.
        for (int i = stageData.MinRelicTID;
            i < stageData.MaxRelicTID + 1;
            ++i)
        {
            PlayerRelic r = GameApp.User.FindPlayerRelic(i);
            if (r != null)
            {
                if (r.IsOwned)
                {
                    // The first owned relic in the stage range turns the badge on, and the quest
                    // loop is skipped.
                    noticeMark.SetActive(true);
                    return;
                }
            }
        }

        for (int i = 0; i < GameApp.User.Quests.Length; ++i)
        {
            PlayerQuest q = GameApp.User.Quests[i];
            if (q.isClear)
            {
                // A cleared quest turns the badge on only while ClearMaxQuest is false.
                if(!q.ClearMaxQuest())
                {
                    noticeMark.SetActive(true);
                    return;
                }
            }
        }

        noticeMark.SetActive(false);
    }
    #endregion
}
