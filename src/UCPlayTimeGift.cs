/*
 * Shows a play-time gift button that switches from a disabled look to an enabled look when a
 * server-given target time is reached. Once the tutorial is cleared, the target time is fetched
 * through a PlayFabService call, and a check then polls the time tracker every second. Tapping a
 * ready gift calls the server to claim it, takes the next target time from the reply and opens the
 * gift dialog.
 */
using DG.Tweening;
using PlayFab.Json;
using UnityEngine;
using DorroNo;
using DorroNo.External;

//플레이타임 선물 띄워주는 컨트롤 테이블.
public class UCPlayTimeGift : XBehaviour
{
    public UITimeTracker timeTracker;

    public GameObject enable;
    public GameObject disable;

    protected void Start()
    {
        enable.SetActive(false);
        disable.SetActive(false);

        bool isClearTutorial = GameApp.User.IsClearTutorial();
        gameObject.SetActive(isClearTutorial);

        if (isClearTutorial == false) {
            AddEventListener(EventId.TutorialCleared, HandleTutorialClear);
        }
        else {
            this.QueryPlayTimeGiftInfo();
        }
    }

    protected override void OnRelease()
    {
        base.OnRelease();
    }

    #region Method
    private void QueryPlayTimeGiftInfo()
    {
        PlayFabService.Execute("GetPlayTimeGiftInfo", null, result => {
            if (result != null) {
                System.DateTime? dt = result.GetDateTimeValue("TargetTime");
                // A reply without TargetTime uses DateTime.MinValue, a time that has already
                // passed.
                timeTracker.SetTargetTimeUtc(dt.HasValue ? dt.Value : System.DateTime.MinValue);

                // Cancels first, so repeated queries do not stack a second repeating check.
                CancelInvoke("UpdateControlState");
                InvokeRepeating("UpdateControlState", 1.0f, 1.0f);
            }
        });
    }

    private void UpdateControlState()
    {
        if (timeTracker.IsComplete) {
            // This runs every second while the tracker is complete, so the enabled button shakes
            // again each second.
            enable.transform.DOShakeScale(0.5f, 0.2f);
            enable.SetActive(true);
            disable.SetActive(false);
        }
        else {
            enable.SetActive(false);
            disable.SetActive(true);
        }
    }
    #endregion

    #region Event
    private void HandleTutorialClear(object sender, GameEventArgs e) {
        bool isClearTutorial = GameApp.User.IsClearTutorial();
        gameObject.SetActive(isClearTutorial);

        // Skips the query if the repeating check is already running.
        if (IsInvoking())
            return;

        QueryPlayTimeGiftInfo();
    }    

    public void NotifyTap() {
        if(timeTracker.IsComplete) {
            // Input waits on the server reply; the callback exits the wait before handling the
            // result.
            NetWait.Enter(this).SetAutoNetCheck(true, 15);
            PlayFabService.Execute("UpdatePlayTimeGift", null, result => {
                NetWait.Exit(this);

                if (result != null) {
                    System.DateTime? dt = result.GetDateTimeValue("TargetTime");
                    timeTracker.SetTargetTimeUtc(dt.HasValue ? dt.Value : System.DateTime.MinValue);

                    DlgPlayTimeGift.Show();
                }
            });
        }
        else {
            GameNotice.Show(Localization.Get("TEXT_SERVER_ERROR"), 2.3f);
        }
    }


    #endregion



}
