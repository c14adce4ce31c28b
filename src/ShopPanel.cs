/*
 * Drives one shop entry and its pop-up description. SetDataSource fills the icon, marks, texts,
 * buy button and bonus display from a ShopPanelData. For gold-tab bundles whose first item is TID
 * 1000, it also precomputes the gold amount that the purchase and video-ad paths pass on.
 * NotifyButtonClick dispatches on the buy type: cookie items are bought through the server behind
 * a network-wait overlay, platform store items go through a ShopHelper coroutine, video ads pass
 * the precomputed gold to ShowFreeGoldRewardedVideo, and reward ads open a handler found in the
 * scene after a short input block. UCShopItemDetail fades a text panel in and out and hides itself
 * on press.
 */
using UnityEngine;
using System.Collections;
using DataModel;
using DG.Tweening;
using XGame.Zalmezo;
using DorroNo;

public class UCShopItemDetail : MonoBehaviour
{
    public UILabel label;

    /// <summary>
    /// Both are fetched in Awake, so Show and Hide must not run before Awake.
    /// </summary>
    UIRect m_widget;
    Collider m_collider;

    public void SetText(string text)
    {
        label.text = text;
    }

    public void Show()
    {
        gameObject.SetActive(true);
        m_collider.enabled = true;
        m_widget.FadeIn(0.35f, Ease.Linear);
    }

    /// <summary>
    /// Only disables input and fades out; the GameObject stays active, whereas Show activates it.
    /// </summary>
    public void Hide()
    {
        m_collider.enabled = false;
        m_widget.FadeOut(0.35f, Ease.Linear);
    }

    protected void OnPress()
    {
        Hide();
    }

    protected void Awake()
    {
        // Starts fully transparent with its collider off, so the panel neither shows nor takes
        // touches until Show is called.
        m_widget = GetComponent<UIRect>();
        m_collider = GetComponent<Collider>();
        m_widget.alpha = 0;
        m_collider.enabled = false;
    }
}

public class UCShopPanel : XBehaviour
{
    // 공통
    public UISprite itemIcon;    
    public UISprite hitMark;
    public UISprite saleMark;
    public UILabel itemName;
    public UILabel itemShortDesc;    
    public UIButton buttonAd;
    public UISprite buttonAdSprite;
    public UIButton buttonBuy;
    public UIButton buttonDetail;

    public UCShopItemDetail itemDetail;

    public UILabel labelPrice;
    public UILabel labelStrikePrice;
    public UISprite cookieIcon;

    public UILabel currencyCode;

    public GameObject buttonInternetError;

    //스킵권
    public GameObject ticketAdSkip;
    public UILabel ticketCount;

    // 무료 재화용
    public UITimeTracker timeTracker;

    // 보너스
    public GameObject bonus;
    public UILabel bonusRate;

    public GameObject bonusInfoRoot;
    public UILabel labelBonusOrigin;
    public UILabel labelBonusTotal;
    public UILabel labelBonusDetail;

    /// <summary>
    /// Set by SetDataSource and read by every click handler, so SetDataSource must run before any
    /// button is pressed.
    /// </summary>
    ShopPanelData m_dataSource;
    /// <summary>
    /// Starts null; only a gold-tab bundle whose first item is TID 1000 assigns it, and
    /// SetDataSource does not clear it.
    /// </summary>
    int? m_bundleGold = null;

    /// <summary>
    /// Read only in OnRelease, where true sends PageShopUpload; SetDataSource resets it to false.
    /// </summary>
    bool destroySelf = false;


    public void SetDataSource(ShopPanelData dataSource)
    {
        m_dataSource = dataSource;
        destroySelf = false;

        itemIcon.spriteName = dataSource.iconName;        
        saleMark.SetActive(dataSource.saleMark);
        hitMark.SetActive(dataSource.hitMark);
        itemName.text = dataSource.itemName;
        itemShortDesc.text = dataSource.itemShortDesc;

        SetupButton(dataSource);

        // The detail button appears only when there is long text to put in the pop-up.
        if (string.IsNullOrEmpty(dataSource.itemLongDesc))
        {
            buttonDetail.SetActive(false);
        }
        else
        {
            buttonDetail.SetActive(true);
            itemDetail.SetText(dataSource.itemLongDesc);
        }

        // The timer starts hidden; for video-ad gold items, InitFreeGoldRewardedVideo below
        // receives it together with the ad button.
        timeTracker.SetActive(false);

        if (dataSource.shopData.Tap == ShopPanelCategories.TAP_GOLD_INDEX)
        {
            var b = dataSource.shopData.Bundle;
            // Assumes the gold-tab bundle has at least one item; the first item's count is the
            // input to the gold formula.
            var item0 = b.Items[0];
            if (item0.itemTid == 1000)
            {
                m_bundleGold = GameApp.User.FomulaBuyGold(item0.itemCount);
            }

            if (dataSource.shopData.BuyType == (int)BuyType.VideoAd)
            {
                ShopHelper.InitFreeGoldRewardedVideo(buttonAd, timeTracker);
            }
        }

        // One specific shop TID shows the player's ad-skip ticket count; OnInit keeps that label
        // current from inventory updates.
        if( dataSource.shopData.TID == 3130010)
        {
            ticketAdSkip.SetActive(true);
            ticketCount.text = GameApp.User.UseItem.VideoAdSkipTicketCount.ToString();
        }
        else
        {
            ticketAdSkip.SetActive(false);
        }

        var shopData = dataSource.shopData;
        if (shopData.BonusRate > 0)
        {
            bonus.SetActive(true);
            bonusRate.text = string.Format("+{0}%", shopData.BonusRate);
        }
        else
        {
            bonus.SetActive(false);
        }

        // For example, itemCount 1200 with BonusValue 200 gives an origin of 1000, and the detail
        // reads "(1000+200)" with the bonus part coloured through NGUI colour markup.
        if (shopData.BonusValue > 0)
        {
            bonusInfoRoot.SetActive(true);

            var item0 = shopData.Bundle.Items[0];
            var origin = item0.itemCount - shopData.BonusValue;            
            labelBonusOrigin.text = origin.ToPriceString();
            labelBonusTotal.text = dataSource.itemShortDesc;
            labelBonusDetail.text = string.Format("({0}[c][D84774FF]+{1}[-][/c])", origin, shopData.BonusValue);
        }
        else
        {
            bonusInfoRoot.SetActive(false);
        }
    }        

    protected override void OnInit()
    {        
        AddEventListener((int)GameEvents.InventoryUpdateCount, (sender, args) =>
            {
                // Only item TID 1005 updates the ticket label, and the count is taken straight
                // from the event arguments.
                var itemID = (int)args["ItemTID"];
                int count = (int)args["Count"];

                if (itemID == 1005)
                    ticketCount.text = count.ToString();                
            });
    }

    protected override void OnRelease()
    {
        if (destroySelf == true)
            SendEvent((int)GameEvents.PageShopUpload);
    }

    /// <summary>
    /// Called when the time tracker completes: re-enables the ad button and hides the countdown.
    /// </summary>
    public void NotifyTimeComplete()
    {
        buttonAd.isEnabled = true;
        timeTracker.SetActive(false);
    }

    public void NotifyDetailButtonClick()
    {       
        itemDetail.Show();
    }

    public void NotifyButtonClick()
    {
        // A buy type with no case here does nothing on click.
        var buyType = m_dataSource.buyType;
        switch (buyType)
        {
            case BuyType.Cookie: BuyCookieItem(); break;
            case BuyType.PlatformStorePackage:
            case BuyType.PlatformStoreCookie:
                StartCoroutine(ShopHelper.BuyPlatformStoreProduct(this, m_dataSource.productData, 
                    m_dataSource.buyType, m_dataSource.shopData, m_bundleGold, null));
                break;
            case BuyType.VideoAd:                
                // A missing or zero bundle gold logs an error instead of showing the ad.
                int gold = m_bundleGold == null ? 0 : m_bundleGold.Value;
                if (gold > 0)
                {
                    // The result callback ignores success, so the panel changes nothing itself
                    // after the video.
                    ShopHelper.ShowFreeGoldRewardedVideo(buttonAd, timeTracker, gold, success => { });
                }
                else
                {
                    Log.Error("Bundle gold is 0, ShopData({0})", m_dataSource.shopData.TID);
                }
                break;
            case BuyType.RewardAd:
                StartCoroutine(OpenRewardAd());
                break;
        }
    }    

    IEnumerator OpenRewardAd()
    {
        // Input stays blocked for 0.35 seconds before the handler is looked up; a
        // DigLandNasHandler must exist in the scene.
        InputBlock.On(this);
        yield return new WaitForSeconds(0.35f);
        InputBlock.Off(this);

        var handler = FindObjectOfType<DigLandNasHandler>();
        handler.Open();
    }

    void BuyCookieItem()
    {
        var purchasePrice = m_dataSource.GetPurchasePrice();
        var shopData = m_dataSource.shopData;
        // Shows the wait overlay immediately with an automatic network check at 15 seconds; Exit
        // is called in the callback whether or not the purchase succeeded.
        NetWait.Enter(this).SetShowDelay(0f).SetAutoNetCheck(true, 15f);

        GameApp.User.ServerData.BuyItem(shopData.TID, (int)purchasePrice, success =>
            {
                NetWait.Exit(this);

                if (success)
                {
                    // On success, logs a player_buy_item event with the shop TID and the name from
                    // Localization.Kr.
                    Log.Event("player_buy_item")
                        .AddParameter("id", shopData.TID)
                        .AddParameter("name", Localization.Kr(shopData.NameKey, true))
                        .End();

                    // A non-bundle item logs the event but triggers no save here.
                    if (shopData.Bundle != null)
                    {
                        // 번들 갯수가 0개 이상일 때만 아이템 수령하고 저장
                        if (ShopHelper.UpdateBundle(m_dataSource.shopData, m_bundleGold) > 0)
                        {
                            GameApp.SaveUserData(true);
                        }
                    }
                }                
            });
    }

    void SetupButton(ShopPanelData dataSource)
    {
        var type = dataSource.buyType;
        // Every optional element is hidden first, so a reused panel does not keep controls from
        // its previous buy type.
        buttonInternetError.SetActive(false);
        buttonAd.SetActive(false);
        buttonBuy.SetActive(false);
        labelStrikePrice.SetActive(false);
        labelPrice.SetActive(false);
        cookieIcon.SetActive(false);
        currencyCode.SetActive(false);

        switch (type)
        {            
            case BuyType.PlatformStoreCookie:
            case BuyType.PlatformStorePackage:
                buttonBuy.SetActive(true);
                currencyCode.SetActive(true);
                currencyCode.text = dataSource.currencyCode;
                labelPrice.SetActive(true);
                labelPrice.text = dataSource.price.ToCurrencyString();
                break;
            case BuyType.Cookie:
                buttonBuy.SetActive(true);
                cookieIcon.SetActive(true);                
                // A positive sale price fills the strike label with the regular price beside the
                // sale price; for example, price 500 and salePrice 300 show 500 in the strike
                // label and 300 as the price.
                if (dataSource.salePrice > 0)
                {
                    labelStrikePrice.SetActive(true);
                    labelStrikePrice.text = dataSource.price.ToPriceString();
                    labelPrice.SetActive(true);
                    labelPrice.text = dataSource.salePrice.ToPriceString();
                }
                else
                {
                    labelPrice.SetActive(true);
                    labelPrice.text = dataSource.price.ToPriceString();
                }
                break;
            case BuyType.VideoAd:              
                buttonAd.SetActive(true);
                buttonAdSprite.spriteName = "icon_advertisement";
                break;
            case BuyType.RewardAd:
                buttonAd.SetActive(true);
                buttonAdSprite.spriteName = "icon_advertisement_gift";
                break;
            // An unhandled buy type shows the internet-error button in place of any buy control.
            default:
                Log.Warning("Not implement.");
                buttonInternetError.SetActive(true);
                break;
        }
    }
}
