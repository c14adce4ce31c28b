/*
 * Shows a popup for buying one shop package. Show passes a ShopPanelData to SetDataSource, which
 * fills in the store price, a warning label chosen by buy type, one line per bundle item, a detail
 * block for the fourth bundle item and a background icon. Purchase checks the limited-buy record
 * and then starts PurchaseAsync. PurchaseAsync finds the store Product by the shop entry's NameKey
 * and passes it to ShopHelper.BuyPlatformStoreProduct. m_packageData is the state these steps
 * share, so SetDataSource must run before Purchase.
 */
using System.Collections;
using Facebook.MiniJSON;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using DorroNo;

public class DlgPackageProduct : EzDialog
{
    public UI2DSprite icon;
    public UILabel itemName;
    public UILabel itemDesc;
    public UILabel[] itemList;
    public UILabel itemPriceText;
    public UILabel itemPriceValue;
    public UIButton purchase;
    public GameObject labelWarning;
    public GameObject labelWarningEvent;
    /// <summary>
    /// Set by SetDataSource and read without a null check by SetProductPrice, Purchase and
    /// PurchaseAsync.
    /// </summary>
    private ShopPanelData m_packageData;

    public static void Show(ShopPanelData data, UnityAction<EzDialog> closeListener = null)
    {
        // SetDataSource runs on the instance that OpenDialog returns, and the panel data travels
        // under the key "ShopPanelData", which SetDataSource reads back.
        DlgPackageProduct dlg = EzUI.OpenDialog<DlgPackageProduct>("CP_Event_Popup", closeListener);
        dlg.SetDataSource(new Hashtable()
        {
            { "ShopPanelData", data }
        });
    }

    public override void SetDataSource(Hashtable dataSource)
    {
        // If the key is missing, the Hashtable indexer returns null and the cast passes it
        // through, so the dialog returns here and nothing is filled.
        m_packageData = (ShopPanelData)dataSource["ShopPanelData"];
        if (m_packageData == null)
            return;

        // 상품 가격 출력
        SetProductPrice();

        // 상품 데이터
        DataModel.ShopData shopData = m_packageData.shopData;
        // The price is already set above, so it still shows when the shop data is missing, but the
        // warning, the items and the icon stay as they are.
        if (shopData == null)
            return;

        // 구매 경고 문구
        if (shopData.BuyType == (int)(BuyType.EventPackage))
        {
            // Exactly one of the two warning labels is active: the event label for EventPackage
            // and the general label for every other buy type.
            labelWarning.SetActive(false);
            labelWarningEvent.SetActive(true);
        }
        else
        {
            labelWarning.SetActive(true);
            labelWarningEvent.SetActive(false);
        }

        // 번들 상품 출력
        BundleItem[] items = shopData.Bundle.Items;
        // The loop is bounded by the label slots, not by the items. With 5 labels and 3 items, i =
        // 3 and 4 fail the check 2 < i and keep their old text. Items beyond the label count are
        // not listed.
        for (int i = 0; i < itemList.Length; ++i)
        {
            if (items.Length - 1 < i)
                continue;

            if (items[i] == null)
                continue;

            if (itemList[i] == null)
                continue;

            // 상품 이름
            string itemNameText = TypeID.GetItemName(items[i].itemTid);
            // An item with count 2 is shown as "<item name> x2".
            itemList[i].text    = itemNameText + " x" + items[i].itemCount;
        }

        // 특별한 상품의 효과 설명
        if (items.Length > 3)
        {
            // Only the fourth bundle item (index 3) gets the detailed description. With three or
            // fewer items, itemName and itemDesc keep their prefab contents.
            if (items[3] != null)
                SetSpecialItemInfo(items[3].itemTid, items[3].itemCount);
        }

        // 배경 아이콘
        if (shopData.IconName != null)
            icon.sprite2D = ResourceManager.LoadSprite(shopData.IconName);
    }

    /// <summary>
    /// Chooses the description by item kind: a pet gets its fever value and second ability, a skin
    /// gets its speed bonus, and any other item gets its name and count with the title label
    /// hidden.
    /// </summary>
    private void SetSpecialItemInfo(int itemTID, int count)
    {
        if (TypeID.IsPet(itemTID))
        {
            DataModel.PetData petData = FindData<DataModel.PetData>(itemTID);
            if (petData == null)
                return;

            // If either the pet row or its ability row is missing, the method returns before any
            // label changes.
            DataModel.PetAbilityData secondAbilityData = FindData<DataModel.PetAbilityData>(petData.SecondAbility);
            if (secondAbilityData == null)
                return;

            string firstDescString  = Localization.Get("ABILITY_NAME_510000");
            // The localized ability string is used as the format pattern, with AddFever inserted
            // as its first argument.
            string firstValueString = string.Format(firstDescString, petData.AddFever.ToString());
            string secondDescription = string.Format(Localization.Get(secondAbilityData.NameKey), secondAbilityData.Params.ToString());

            ComponentEx.SetActive(itemName, true);
            itemName.text = TypeID.GetItemName(itemTID);
            itemDesc.text = string.Format("{0}\n{1}", firstValueString, secondDescription);
        }
        else if (TypeID.IsSkin(itemTID))
        {
            DataModel.SkinData skinData = FindData<DataModel.SkinData>(itemTID);
            if (skinData == null)
                return;

            // AddSpeed is a fraction that the "0" format rounds to a whole percent, so 0.15 is
            // shown as "Speed + 15%".
            string skinDescription = string.Format("{0} + {1:0}%", Localization.Get("TEXT_SPEED"), skinData.AddSpeed * 100);
            ComponentEx.SetActive(itemName, true);
            itemName.text = TypeID.GetItemName(itemTID);
            itemDesc.text = skinDescription;
        }
        else
        {
            // Other items have no separate title, so the name and count go together into the
            // description.
            ComponentEx.SetActive(itemName, false);
            itemDesc.text = TypeID.GetItemName(itemTID) + " x" + count;
        }
    }

    private void SetProductPrice()
    {
        Product product = m_packageData.productData;
        // If there is no product or no metadata, both price labels keep their prefab text.
        if (product != null && product.metadata != null)
        {
            itemPriceValue.text = product.metadata.localizedPrice.ToCurrencyString();
            itemPriceText.text  = product.metadata.isoCurrencyCode;
        }
    }

    public void Purchase()
    {
        // The button is disabled before any check so a second tap cannot start another purchase.
        // The failure paths enable it again; the limited-record path closes the dialog instead.
        purchase.isEnabled = false;

        if (ShopHelper.HasLimitedBuyingRecord(m_packageData.shopData))
        {
            GameNotice.Show(Localization.Get("TEXT_BUY_FAILED"), 2.3f);
            Close();
        }
        else
        {
            StartCoroutine(PurchaseAsync());
        }
    }

    private IEnumerator PurchaseAsync()
    {
        // The store product is matched by the shop entry's NameKey. If no product is found, a
        // server error is shown and the button is enabled again.
        IAPManager manager = FindObjectOfType<IAPManager>();
        Product product    = manager.FindProduct(m_packageData.shopData.NameKey);
        if (product != null)
        {
            // The coroutine yields on what ShopHelper returns, and the bool callback gives the
            // outcome. Success only sets Result to OK and does not call Close here; failure shows
            // a message and enables the button again.
            yield return ShopHelper.BuyPlatformStoreProduct(this, product, (BuyType)m_packageData.shopData.BuyType, m_packageData.shopData, null,
                delegate(bool suceess)
                {
                    if (suceess)
                    {
                        Result = DialogResult.OK;
                    }
                    else
                    {
                        DlgMessageBox.Show(Localization.Get("TEXT_BUY_FAILED"), MessageBoxType.Ok, null, "OK", "TEXT_NOTICE");
                        purchase.isEnabled = true;
                    }
                });
        }
        else
        {
            DlgMessageBox.Show(Localization.Get("TEXT_SERVER_ERROR"), MessageBoxType.Ok, null, "OK", "TEXT_NOTICE");
            purchase.isEnabled = true;
        }
    }

    protected override void OnOpening()
    {
        SendEvent((int)GameEventId.UI_TOUCHBLOCK_ON);
    }

    protected override void OnClosing()
    {
        // The button is disabled while the dialog closes, so no purchase can start during the
        // closing transition.
        purchase.isEnabled = false;
        SendEvent((int)GameEventId.UI_TOUCHBLOCK_OFF);
    }
}
