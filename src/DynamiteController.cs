/*
 * Handles taps on the dynamite button: it decides whether the item may be used, uses it, and keeps
 * the button disabled during a use cooldown or a brick transition. Brick-next events from both
 * normal and event stages disable the button, and brick-changed events re-enable it. A one-second
 * delay after each use also holds the button off. The flags m_isDelay and m_isChange let whichever
 * of the two finishes last turn the button back on.
 */
using UnityEngine;
using DorroNo;
using DataModel;

public class DynamiteController : XBehaviour
{
    private UIButton m_button;
    private bool m_isDelay;
    private bool m_isChange;
    private bool m_isPlayingEventStage;

    protected override void OnInit()
    {
        base.OnInit();

        m_button = GetComponent<UIButton>();
    }

    void Start()
    {
        AddEventListener(GameEventId.OnTapUseDynamite, HandleTapUseDynamite);
        AddEventListener(GameEventId.OnBrickNext, HandleBrickChanging);
        AddEventListener(GameEventId.OnBrickChanged, HandleBrickChanged);
        AddEventListener(GameEventId.OnEventStageBrickNext, HandleBrickChanging);
        AddEventListener(GameEventId.OnEventBrickChanged, HandleBrickChanged);        
    }

    private void HandleTapUseDynamite(object sender, GameEventArgs e)
    {
        // With no dynamite left after the tutorial is cleared, a shop prompt is offered instead of
        // using an item.
        if (GameApp.User.UseItem.DynamiteCount <= 0 && GameApp.User.IsClearTutorial())
        {
            OpenShop();
            return;
        }
        
        // Every check in this block applies only outside event stages; in an event stage the item
        // is used directly.
        if(GameApp.User.IsPlayingEventStage() == false)
        {
            PlayerStage currentStage = GameApp.User.GetCurrentPlayerStage();
            if(currentStage.IsGasBrick == false && currentStage.IsObstacleBrick == false)
            {
                PlayerOreBrick currentOreBrick = currentStage.CurrentBrick as PlayerOreBrick;
                if (currentOreBrick != null)
                {
                    // Use is blocked on an ore brick that has no visible ores; gas and obstacle
                    // bricks skip this check.
                    if (currentOreBrick.GetVisibleOres().Length < 1)
                    {
                        string notice = Localization.Get("SYS_ERR_USE_ITEM_NOW");
                        GameNotice.Show(notice, 2.3f);
                        return;
                    }
                }               
            }

            if (currentStage.IsDiggingComplete == true)
            {
                string notice = Localization.Get("SYS_ERR_USE_ITEM_AT_MAX_DEPTH");
                GameNotice.Show(notice, 2.3f);
                return;
            }

            // 튜토리얼 중에는 다이나마이트를 사용할 수 없다.
            // 예외 : 사전 지급된 경우
            // 예외 : 다 끝난 경우
            if (GameApp.User.IsClearTutorial() == false)
            {
                PlayerTutorial currentTutorial = GameApp.User.GetCurrentPlayerTutorial();
                if (currentTutorial != null)
                {
                    int phaseType = (int)currentTutorial.GetPhaseCategory();

                    // Phase categories below 6 block the item and show a notice; from 6 onward it
                    // may be used.
                    const int EventStageIndex = 6;
                    if (phaseType < EventStageIndex)
                    {
                        string notice = Localization.Get("SYS_ERR_USE_ITEM_IN_TUTORIAL");
                        GameNotice.Show(notice, 2.3f);
                        return;
                    }
                }
                else
                {
                    Lw.Warning("현재 튜토리얼 정보가 없다. tutorialTID : {0}", GameApp.User.CurrentTutorialTID);
                }
            }
        }

        GameApp.User.UseItem.Use(TypeID.TID_DYNAMITE);

        if(m_button == null)
            return;

        m_button.isEnabled = false;
        m_isDelay = true;

        float delayTime = 1f;
        // Example: tap at 0 s, brick next at 0.3 s, brick changed at 0.8 s. The changed handler
        // sees m_isDelay and leaves the button off, and this callback at 1 s turns it on. If the
        // change ends at 1.4 s instead, this callback sees m_isChange, and the changed handler
        // enables the button.
        PerformWithDelay(delayTime, delegate ()
        {       
            if (m_isChange == false)
            {
                m_button.isEnabled = true;
            }
            m_isDelay = false;
        });
    }

    private void HandleBrickChanging(object sender, GameEventArgs e)
    {
        m_isChange = true;
        
        if (m_button == null)
            return;

        m_button.isEnabled = false;
    }

    private void HandleBrickChanged(object sender, GameEventArgs e)
    {
        m_isChange = false;
        if (m_button == null)
            return;
        // The button stays off while the one-second delay from a recent use is still running; the
        // delay callback enables it instead.
        if (m_isDelay == true)
            return;
        
        m_button.isEnabled = true;
    }

    private void OpenShop()
    {
        DlgMessageBox.Show(Localization.Get("NOTICE_SHOP_SHORTCUT"), MessageBoxType.YesNo, delegate (EzDialog self)
        {
            EzDialog.DialogResult result = self.Result;
            switch (result)
            {
            case EzDialog.DialogResult.Yes:
                {
                    // Asks the shop to open on its item category.
                    GameEventArgs args = new GameEventArgs();
                    args.Add("Category","Item");
                    SendEvent(GameEventId.OnOpenShop, args);
                }
                break;
            case EzDialog.DialogResult.No:
            default:
                break;
            }
        });
    }
}
