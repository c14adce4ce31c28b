/*
 * Shows a HUD entry for one buyable platform-store package with a 24-hour countdown, and opens the
 * package dialog at most once every 12 hours. TryOpenBuyingPackage retries every 10 seconds until
 * CanOpenPopup passes; CanOpenPopup also picks the package into m_selected, which the dialog then
 * reads. Each package has its own UtcTimeTable record, keyed by its TID, that starts its 24-hour
 * window the first time the entry shows it; packages whose window has passed are skipped. The
 * entry starts hidden and the flow starts from the tutorial-complete event.
 */
using DataModel;
using System;
using System.Linq;
using UnityEngine;
using DorroNo;
using UnityEngine.Purchasing;

public class UCHudPackage : XBehaviour {
    public UITimeTracker timeTracker;
    
    private SceneGameMain m_gameScene;
    /// <summary>
    /// The package chosen by SelectBuyablePackages, or null when none qualifies, in which case the
    /// entry is hidden.
    /// </summary>
    private ShopData m_selected;

    /// <summary>
    /// A failed check reschedules the same method 10 seconds later. Once it passes, the 12-hour
    /// gate records the time before opening, so the next automatic open waits another 12 hours.
    /// </summary>
    public void TryOpenBuyingPackage() {
        if (CanOpenPopup() == false) {
            Invoke("TryOpenBuyingPackage", 10f);
            return;
        }

        if (UtcTimeTable.IsTimeOverHour("TryOpenBuyingPackage", 12)) {
            UtcTimeTable.RecordTime("TryOpenBuyingPackage");
            OnNotifyOpenDlgPopupPackage();
        }
    }

    /// <summary>
    /// An already open package dialog stops a second one. The store product is looked up by the
    /// selected package's NameKey, and nothing opens if it is not found. An OK result selects
    /// again, which can hide the entry if the package no longer qualifies.
    /// </summary>
    public void OnNotifyOpenDlgPopupPackage() {
        var opened = FindObjectOfType<DlgPackageProduct>();
        if (opened != null) {
            Lw.Warning("이미 다이얼로그가 활성화 되어 있음.");
            return;
        }

        var iap = FindObjectOfType<IAPManager>();
        var product = iap.FindProduct(m_selected.NameKey);
        if (product != null) {
            UtcTimeTable.RecordTime("TryOpenBuyingPackage");

            DlgPackageProduct.Show(ShopPanelData.FromStoreData(m_selected, product), dlg => {
                if (dlg.Result == EzDialog.DialogResult.OK) {
                    this.SelectBuyablePackages();
                }
            });        
        }
    }

    protected void Start() {
        m_gameScene = FindObjectOfType<SceneGameMain>();

        gameObject.SetActive(false);

        if (!GameApp.User.IsClearTutorial()) {
            AddEventListener(GameEvents.EVT_COMPLETE_TUTORIAL, HandleClearTutorial);
        }
    }

    private void HandleClearTutorial(object sender, GameEventArgs e) {
        this.TryOpenBuyingPackage();
    }

    /// <summary>
    /// Setting repositionNow before Reposition makes the enclosing grid lay out again after this
    /// entry is shown or hidden.
    /// </summary>
    private void DoRepositionGrid() {
        var grid = GetComponentInParent<UIGrid>();
        if (grid != null) {
            grid.repositionNow = true;
            grid.Reposition();
        }
    }

    private void UpdateUI() {
        if (m_selected != null) {
            gameObject.SetActive(true);
            DoRepositionGrid();
        }
        else {
            gameObject.SetActive(false);
            DoRepositionGrid();
            return;
        }

        // The first time a package is shown, its window starts now and ends 24 hours later; after
        // that, the countdown runs to the recorded time plus 24 hours.
        var opt = UtcTimeTable.FindRecordedTime(MakePackageTimerKey(m_selected.TID));
        if (opt == null) {
            UtcTimeTable.RecordTime(MakePackageTimerKey(m_selected.TID));
            timeTracker.SetTargetTimeUtc(DateTime.UtcNow.AddHours(24));
        }
        else {
            timeTracker.SetTargetTimeUtc(opt.Value.AddHours(24));
        }
    }

    /// <summary>
    /// For example, TID 500 gives the key "Package500".
    /// </summary>
    private string MakePackageTimerKey(int tid) {
        return "Package" + tid;
    }

    /// <summary>
    /// Only platform-store packages with BuyLimit above 0 are considered. Owned skins or pets,
    /// packages with a limited buying record, and packages whose window has ended are skipped. For
    /// example, a package first shown 30 hours ago is skipped and one shown 5 hours ago is kept.
    /// The first remaining package in the data service's order wins.
    /// </summary>
    private void SelectBuyablePackages() {
        m_selected = null;
        var ieoStore = DorroNo.ServiceBase<DataService>.Instance
                                                           .GetValues<ShopData>()
                                                           .Where(sd => sd.BuyType == (int)BuyType.PlatformStorePackage && sd.BuyLimit > 0);

        var products = ieoStore.ToList();
        foreach (var item in products) {
            if (ShopHelper.IsOwningSkinOrPet(item)) {
                continue;
            }

            if (ShopHelper.HasLimitedBuyingRecord(item)) {
                continue;
            }

            var opt = UtcTimeTable.FindRecordedTime(MakePackageTimerKey(item.TID));
            if (opt != null) {
                if (opt.Value.AddHours(24) < DateTime.UtcNow) {
                    continue;
                }
            }

            m_selected = item;
            Lw.Debug("구매 가능 패키지가 선택됨 - {0}", TypeID.GetItemName(item.TID));
            break;
        }

        this.UpdateUI();
    }

    /// <summary>
    /// The cheap checks run first; the last step reselects the package and updates the entry as a
    /// side effect, so calling this can show or hide the HUD entry.
    /// </summary>
    private bool CanOpenPopup() {
        if (!GameApp.User.IsClearTutorial()) {
            return false;
        }

        if (AdMobManager.IsShowVideo) {
            return false;
        }

        if (m_gameScene == null || !m_gameScene.IsEnterComplete) {
            return false;
        }

        if (EzPanel.TopPanel != null) {
            return false;
        }

        this.SelectBuyablePackages();
        if (m_selected == null) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Carries a message and a retry delay in seconds, 10 by default.
    /// </summary>
    public class NotReadyToOpenException : Exception {
        public NotReadyToOpenException(string message, float invokeTime = 10.0f) : base(message) {
            this.InvokeTime = invokeTime;
        }

        public float InvokeTime { get; private set; }
    }
}
