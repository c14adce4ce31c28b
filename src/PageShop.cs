/*
 * Builds the shop page's scrollable grid of purchase panels for one of three categories and
 * rebuilds it when the category, the shop items or the locale change. Refresh is the single
 * rebuild path. It bumps m_refreshVersion, destroys every panel under the grid, then calls the
 * matching Setup method, which creates one panel per matching ShopData row and ends with
 * Reposition. The gold list is built at once from table data. The cookie and item lists wait for
 * IAPManager.Initialize to return store products, and their callbacks check the captured version
 * so a callback from an earlier refresh adds nothing.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using DorroNo;
using DataModel;

public class PageShop : XBehaviour
{
    public UIGrid grid;
    public GameObject prefabShopPanel;
    public UIScrollView scrollView;
    public UIToggle toggleGold;
    public UIToggle toggleCookie;
    public UIToggle toggleItem;

    /// <summary>
    /// Category whose panels are shown; it is compared with the ShopPanelCategories constants, so
    /// any other value makes Refresh log an error and leave the grid empty.
    /// </summary>
    string m_currentCategory;
    /// <summary>
    /// Incremented by every Refresh. Store callbacks capture it when they are requested; if the
    /// field has moved on by the time products arrive (captured 2, now 3), the late callback
    /// returns without adding panels, so two categories never mix in the grid.
    /// </summary>
    int m_refreshVersion;

    /// <summary>
    /// Returns true only for the three known category strings and logs a warning for anything else,
    /// including null.
    /// </summary>
    public bool IsValidCategory(string category)
    {
        if (category == ShopPanelCategories.Gold ||
            category == ShopPanelCategories.Cookie ||
            category == ShopPanelCategories.Item)
            return true;

        Log.Warning("Invalid category name, {0}", category);
        return false;
    }

    /// <summary>
    /// Select category for showing UI elements.
    /// </summary>
    /// <param name="category"></param>
    public void SelectCategory(string category)
    {
        // An invalid name leaves the current category, panels and toggles untouched.
        if (!IsValidCategory(category))
            return;

        m_currentCategory = category;
        // Unlike HandleTapCategory, this rebuilds even when the category is unchanged.
        Refresh();

        // All three toggles are cleared first and then only the one matching the category is set,
        // so exactly one ends up on.
        toggleGold.value = false;
        toggleCookie.value = false;
        toggleItem.value = false;
        if (category == ShopPanelCategories.Gold)
            toggleGold.value = true;
        if (category == ShopPanelCategories.Cookie)
            toggleCookie.value = true;
        if (category == ShopPanelCategories.Item)
            toggleItem.value = true;
    }

    protected override void OnInit()
    {
        // The page starts on gold and builds it directly instead of through Refresh, so this first
        // build does not bump m_refreshVersion.
        m_currentCategory = ShopPanelCategories.Gold;
        SetupGoldPanels();
        // Event 8005 carries a category string in its "Parameters" entry; 8006 and 4701 only
        // rebuild the current category.
        AddEventListener(8005, HandleTapCategory);
        AddEventListener(8006, HandleShopItemRefresh);
        AddEventListener(4701, HandleLocaleChanged);
    }

    protected override void OnRelease()
    {
    }

    protected void OnEnable()
    {
    }

    void RemoveChildrenAll()
    {
        // Walks from the last child down because DestroyImmediate detaches each child at once;
        // counting up would shift the remaining children and skip every other one.
        for (int i = grid.transform.childCount - 1; i >= 0; i--)
        {
            Transform child = grid.transform.GetChild(i);
            DestroyImmediate(child.gameObject);
        }
    }

    /// <summary>
    /// Setup UIs for gold package panel
    /// </summary>
    void SetupGoldPanels()
    {
        // Only rows on the gold tab with a positive TID are shown, ordered by DisplayOrder.
        var shopDatas = ServiceBase<DataService>.Instance.GetValues<ShopData>()
            .Where(data => data.Tap == ShopPanelCategories.TAP_GOLD_INDEX && data.TID > 0)
            .OrderBy(data => data.DisplayOrder);

        foreach (var shopData in shopDatas)
        {
            // Limited-edition rows that already have a local purchase record are left out.
            if (ShopHelper.HasLimitedBuyingRecord(shopData)) continue;

            var panelObj = Instantiate(prefabShopPanel, grid.transform);
            panelObj.SetActive(true);

            panelObj.name = shopData.TID.ToString();
            panelObj.layer = grid.gameObject.layer;

            UCShopPanel shopPanel = panelObj.GetComponent<UCShopPanel>();
            shopPanel.SetDataSource(ShopPanelData.FromShopData(shopData));
        }
        // Runs after every panel exists so the layout includes all of them.
        Reposition();
    }

    void SetupStorePanels()
    {
        // The panel list is built inside the Initialize callback, so it appears only once store
        // products are available.
        IAPManager IAP = FindObjectOfType<IAPManager>();
        int version = m_refreshVersion;

        IAP.Initialize((Product[] products) =>
        {
            if (version != m_refreshVersion) return;
            var shopDatas = ServiceBase<DataService>.Instance.GetValues<ShopData>()
                .Where(data => data.Tap == ShopPanelCategories.TAP_COOKIE_INDEX && data.TID > 0)
                .OrderBy(data => data.DisplayOrder);

            // Products are keyed by their store id; duplicate ids make ToDictionary throw.
            Dictionary<string, Product> productDict = products.ToDictionary(item => item.definition.id);

            foreach (var shopData in shopDatas)
            {
                var panelObj = Instantiate(prefabShopPanel, grid.transform);
                panelObj.SetActive(true);

                panelObj.name = shopData.TID.ToString();
                panelObj.layer = grid.gameObject.layer;

                var shopPanel = panelObj.GetComponent<UCShopPanel>();
                // A row's NameKey is used as the store product id. With no matching product the
                // panel falls back to table data (table price, no currency code); a match uses the
                // store's localized price and currency.
                string productId = shopData.NameKey;

                if (!productDict.ContainsKey(productId))
                    shopPanel.SetDataSource(ShopPanelData.FromShopData(shopData));
                else
                    shopPanel.SetDataSource(ShopPanelData.FromStoreData(shopData, productDict[productId]));
            }
            Reposition();
        });
    }

    void SetupItemPanels()
    {
        var IAP = FindObjectOfType<IAPManager>();
        int version = m_refreshVersion;

        IAP.Initialize(products =>
        {
            // Same staleness check and product matching as the cookie list, applied to rows on the
            // item tab.
            if (version != m_refreshVersion) return;
            var shopDatas = ServiceBase<DataService>.Instance.GetValues<ShopData>()
                .Where(data => data.Tap == ShopPanelCategories.TAP_ITEM_INDEX && data.TID > 0)
                .OrderBy(data => data.DisplayOrder);

            var productDict = products.ToDictionary(item => item.definition.id);

            foreach (var shopData in shopDatas)
            {
                var panelObj = Instantiate(prefabShopPanel, grid.transform);
                panelObj.SetActive(true);
                
                panelObj.name = shopData.TID.ToString();
                panelObj.layer = grid.gameObject.layer;

                UCShopPanel shopPanel = panelObj.GetComponent<UCShopPanel>();
                string productId = shopData.NameKey;

                if (!productDict.ContainsKey(productId))
                    shopPanel.SetDataSource(ShopPanelData.FromShopData(shopData));
                else
                    shopPanel.SetDataSource(ShopPanelData.FromStoreData(shopData, productDict[productId]));
            }

            Reposition();
        });
    }

    /// <summary>
    /// Reset and reposition all Uis in the Scrollview
    /// </summary>
    void Reposition()
    {
        // Re-enables the scroll view, resets its position and forces the grid to lay out its
        // current children immediately.
        scrollView.enabled = true;
        scrollView.ResetPosition();
        grid.repositionNow = true;
        grid.Reposition();
    }


    private void HandleShopItemRefresh(object sender, GameEventArgs e)
    {
        Refresh();
    }

    private void HandleTapCategory(object sender, GameEventArgs e)
    {
        // The same category is ignored, so a repeated tap does not rebuild. The value skips
        // IsValidCategory, so an unknown string reaches Refresh's error branch.
        string parameters = (string)e["Parameters"];
        if (parameters == m_currentCategory) return;

        m_currentCategory = parameters;
        Refresh();
    }

    private void HandleLocaleChanged(object sender, GameEventArgs e)
    {
        Refresh();
    }

    /// <summary>
    /// Refresh with selected category.
    /// </summary>
    void Refresh()
    {
        // Bumping the version first makes any store callback still pending from the previous build
        // return early instead of adding panels after the clear.
        m_refreshVersion++;
        RemoveChildrenAll();

        // An unknown category only logs an error, leaving the grid empty after the clear above.
        if (m_currentCategory == ShopPanelCategories.Gold)
            SetupGoldPanels();
        else if (m_currentCategory == ShopPanelCategories.Cookie)
            SetupStorePanels();
        else if (m_currentCategory == ShopPanelCategories.Item)
            SetupItemPanels();
        else
            Lw.Error("Unknown category name : {0}", m_currentCategory);
    }
}
