/*
 * Shows a button for the limited-time package chosen by LimitedSaleScheduler, with a countdown to
 * the end of the sale. UpdateEventPackageSaleData polls every kRepeatCheckTime seconds: it hides
 * everything, asks the scheduler to recompute, and shows the button, the timer and a
 * once-per-second shake only if the schedule can sell. Polling starts in Start once the tutorial
 * is cleared, or later on tutorial-clear event 4904, and restarts at once when the countdown ends.
 * A click opens the purchase dialog with polling suspended.
 */
using DataModel;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using Sirenix.OdinInspector;
using DorroNo;
using DorroNo.Network;
using UnityEngine.Purchasing;

/// <summary> 해당 클래스는 이벤트 패키지의 제어를 담당. </summary>
public class UCEventPackage : XBehaviour
{
    const float kRepeatCheckTime = 60;   // (sec) 확인 시간.

    public UITimeTracker timeTracker;
    public GameObject button;
    public GameObject timeTrackerRoot;
    /// <summary>
    /// 0 means no package is on offer; OnClickButton refuses to open the dialog in that case.
    /// </summary>
    int m_shopDataTid;

    SceneGameMain m_gameScene;

    /// <summary>
    /// The scheduler also persists its schedule in PlayerPrefs, so the choice survives restarts.
    /// </summary>
    LimitedSaleScheduler m_scheduler = new LimitedSaleScheduler();

    public void OnClickButton()
    {
        Lw.Debug("OnClickButton");

        if (m_shopDataTid == 0)
        {
            Lw.Warning("Error #1");
            return;
        }

        ShopData shopData = FindData<ShopData>(m_shopDataTid);
        if (shopData == null)
        {
            Lw.Warning("Error #2");
            return;
        }

        var iapMgr = FindObjectOfType<IAPManager>();
        Product storeData = iapMgr.FindProduct(shopData.NameKey);
        if (storeData == null)
        {
            Lw.Warning("Error #3");
            return;
        }

        // Stops polling while the dialog is open so a refresh cannot hide the button or clear
        // m_shopDataTid mid-purchase; both outcomes restart it below.
        CancelInvoke("UpdateEventPackageSaleData");

        DlgPackageProduct.Show(ShopPanelData.FromStoreData(shopData, storeData), (dlg) => {
            if (dlg.Result == EzDialog.DialogResult.OK)
            {
                Lw.Debug("구매 성공 리턴 받음");

                // Sets the schedule's end and next times to now and saves it, so the refresh that
                // follows evaluates the sale as finished at the moment of purchase.
                m_scheduler.SetCurrentPurchased();

                UpdateEventPackageSaleData();
            }
            else
            {
                Lw.Debug("구매 취소 리턴 받음");
            }

            InvokeRepeating("UpdateEventPackageSaleData", 0, kRepeatCheckTime);
        });
    }

    protected override void OnInit()
    {
        base.OnInit();
    }

    protected override void OnRelease()
    {
        m_gameScene = null;
        base.OnRelease();
    }

    protected void Start()
    {
        m_gameScene = FindObjectOfType<SceneGameMain>();

        // 타임 트래커 타겟 타임 완료 이벤트 처리.
        timeTracker.OnComplete.AddListener(OnTimeTrackerComplete);

        if (GameApp.User.IsClearTutorial() == false)
        {
            // 튜토리얼 클리어 이벤트 등록.
            AddEventListener(4904, HandleTutorialClear);

            button.SetActive(false);
            timeTrackerRoot.SetActive(false);
            m_shopDataTid = 0;            
        }
        else
        {
            // Cancelling before InvokeRepeating keeps a single repeat schedule; the same pairing
            // is used at every restart.
            CancelInvoke("UpdateEventPackageSaleData");
            InvokeRepeating("UpdateEventPackageSaleData", 0, kRepeatCheckTime);
        }
    }

    void OnTimeTrackerComplete()
    {
        Lw.Debug("OnTimeTrackerComplete");

        CancelInvoke("UpdateEventPackageSaleData");
        InvokeRepeating("UpdateEventPackageSaleData", 0, kRepeatCheckTime);
    }

    // 이벤트패키지 데이터 갱신
    void UpdateEventPackageSaleData()
    {
        // 리셋.
        button.SetActive(false);
        timeTrackerRoot.SetActive(false);
        m_shopDataTid = 0;

        // Until the game scene has finished entering, nothing is shown; the next poll, within 60
        // seconds, tries again.
        if (m_gameScene != null && m_gameScene.IsEnterComplete == true)
        {
            m_scheduler.UpdateCurrent();
            var scheduleInfo = m_scheduler.GetCurrentSaleSchedule();
            if (scheduleInfo != null && scheduleInfo.CanSale() == true)
            {
                Lw.Debug("Sale item found :\n{0}", scheduleInfo.ToString());

                m_shopDataTid = scheduleInfo.ItemTid;

                button.SetActive(true);
                timeTrackerRoot.SetActive(true);
                // Reaching UtcEnded fires OnTimeTrackerComplete, which polls again immediately
                // instead of waiting out the interval.
                timeTracker.SetTargetTimeUtc(scheduleInfo.UtcEnded);

                CancelInvoke("UpdateControlState");
                InvokeRepeating("UpdateControlState", 1, 1);
            }
        }
    }

    void UpdateControlState()
    {
        // Half-second shake (strength 0.2, vibrato 8, randomness 90), repeated every second.
        button.transform.DOShakeScale(0.5f, 0.2f, 8, 90);
    }
    
    void HandleTutorialClear(object sender, GameEventArgs e)
    {
        // Checked again because the event can arrive while the tutorial is still unfinished.
        if (GameApp.User.IsClearTutorial())
        {
            CancelInvoke("UpdateEventPackageSaleData");
            InvokeRepeating("UpdateEventPackageSaleData", 0, kRepeatCheckTime);
        }
    }
}
