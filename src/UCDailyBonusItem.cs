/*
 * One day cell of the daily bonus list. SetDataSource looks up the day's reward and marks the cell
 * as completed, checked or claimable now. For a claimable cell, the dialog opening hooks hide the
 * completion sprite, then play the completion tweens and grant the reward. The end of the first
 * tween opens the reward popup.
 */
using UnityEngine;

using DG.Tweening;
using HedgehogTeam.EasyTouch;

using DorroNo;
using DorroNo.External;
using Protocol;
using Util;
using DataModel;

public class UCDailyBonusItem : XBehaviour {
    public class DataSource {
        public int  itemTid;
        public int  dayNumber;
        public bool complete;   //< 보상 완료
        public bool check;
        public bool recieveNow; //< 보상 완료 가능.
    }

    public UISprite     icon;
    public UILabel      labelName;
    public UILabel      labelDay;
    
    public GameObject   complete;
    public GameObject   check;

    public UISprite     completeSpirte;
    
    public UITweener [] completeTweens;    //< 보상수령처리상황.

    private bool  m_recieveNow; //< TRUE : 보상수령 가능상태
    private int   m_rewardTid;  //< 보상 TID 기억
    private int   m_rewardCount;  //< 보상갯수 기억.

    public void SetDataSource(DataSource dataSource) {
        // Stores the reward TID and count, because the open hook and the popup need them after
        // this call.
        var data = this.FindData<DailyBonusData>(dataSource.itemTid);
        m_rewardTid = data.RewardTID;
        m_rewardCount = data.RewardCount;

        icon.spriteName = TypeID.GetIconName(data.RewardTID);
        labelName.text = string.Format("x{0}", data.RewardCount);
        labelDay.text = dataSource.dayNumber.ToString();

        // 픽스된 아이템들
        complete.SetActive(dataSource.complete || dataSource.recieveNow);

        // 체크해야할 아이템.
        check.SetActive(dataSource.check);
        // 보상 수령 가능상황 기억.
        m_recieveNow = dataSource.recieveNow;

        // Tweens stay disabled until OnDialogOpened, so a claimable cell only animates once the
        // dialog is open.
        if (completeTweens != null) {
            foreach (var comp in completeTweens) {
                comp.enabled = false;
            }
        }
    }

    protected override void OnInit() {
        // Collects the tweens under the complete object, including inactive ones, and hooks the
        // first one's finish event to show the reward popup.
        completeTweens = complete.GetComponentsInChildren<UITweener>(true);
        if (completeTweens != null && completeTweens.Length > 0) {
            completeTweens[0].SetOnFinished(new EventDelegate(() => {
                if (m_recieveNow) {
                    // Invoke with a delay of 0 puts the popup on a later call instead of running
                    // it inside the tween's finish callback.
                    Invoke("ShowRewardPopup", 0);
                }
            }));
        }
    }

    private void ShowRewardPopup() {
        ShopRewardPopup.Show(m_rewardTid, m_rewardCount);
    }

    protected void OnDialogOpening() {
        if (m_recieveNow) {
            // Hides the completion sprite so its tween can reveal it when the dialog opens.
            completeSpirte.alpha = 0;
        }
    }

    protected void OnDialogOpened() {
        if (m_recieveNow) {
            if (completeTweens != null) {
                foreach (var comp in completeTweens) {
                    comp.enabled = true;
                    comp.ResetToBeginning();
                    comp.PlayForward();
                }
            }
        }

        // TID 2000 is only resynced from the server. Any other reward is added to the local user
        // and saved.
        if (m_recieveNow) {
            if (m_rewardTid == 2000) 
                GameApp.User.ServerData.SyncCash();
            else {
                GameApp.User.AddItem(m_rewardTid, m_rewardCount);
                GameApp.SaveUserData(false);
            }
        }
    }

    protected void OnDialogClosing() {
        if (completeTweens != null) {
            foreach (var comp in completeTweens) {
                comp.enabled = false;
            }
        }
    }
}
