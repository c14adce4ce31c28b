/*
 * Holds the display values of one shop panel, built from a ShopData row alone or from a row paired
 * with a store Product. FromShopData takes prices from the table. FromStoreData takes the
 * localized store price and currency code and zeroes the sale price. Both wrap the localized name
 * in bold markup and resolve the short description from the row's InvokeShortDesc command string.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

using DorroNo;
using DataModel;


public class ShopPanelData
{
    public string iconName;
    public string itemName;
    public string itemShortDesc;
    public string itemLongDesc;
    public decimal price;
    public int salePrice;
    public bool hitMark;
    public bool saleMark;
    public BuyType buyType;
    public string currencyCode;

    /// <summary>
    /// The source row, and for store-backed panels the Product; productData stays null when built
    /// from table data.
    /// </summary>
    public readonly ShopData shopData;
    public readonly Product productData;

    public ShopPanelData(ShopData data) { shopData = data;  }
    public ShopPanelData(ShopData data, Product product) { shopData = data; productData = product; }

    public decimal GetPurchasePrice()
    {
        // A positive sale price wins, e.g. price 1000 with salePrice 800 gives 800, and salePrice
        // 0 gives 1000.
        if (salePrice > 0) return salePrice;
        else return price;
    }

    public static ShopPanelData FromStoreData(ShopData data, Product product)
    {
        var itemName = Localization.Get(data.NameKey);
        // InvokeShortDesc is not null-checked here, so a null value reaches GetItemShortDesc's
        // catch and the description becomes "Error".
        var itemDesc = GetItemShortDesc(data.InvokeShortDesc);

        // salePrice is fixed at 0, so GetPurchasePrice on a store-backed panel returns the store's
        // localized price.
        var basicData = new ShopPanelData(data, product)
        {
            iconName = data.IconName,
            itemName = string.Format("[b]{0}[/b]", itemName),
            itemShortDesc = itemDesc,
            price = product.metadata.localizedPrice,
            salePrice = 0,
            hitMark = data.HitMark,
            saleMark = data.SaleMark,
            buyType = (BuyType)data.BuyType,
            currencyCode = product.metadata.isoCurrencyCode
        };

        if (data.LongDescKey != null)
            basicData.itemLongDesc = Localization.Get(data.LongDescKey);

        return basicData;
    }

    public static ShopPanelData FromShopData(ShopData data)
    {
        var basicData = new ShopPanelData(data)
        {
            iconName = data.IconName,
            itemName = string.Format("[b]{0}[/b]", Localization.Get(data.NameKey)),
            price = data.Price,
            salePrice = data.SalePrice,
            hitMark = data.HitMark,
            saleMark = data.SaleMark,
            buyType = (BuyType)data.BuyType
        };

        if (data.InvokeShortDesc != null)
            basicData.itemShortDesc = GetItemShortDesc(data.InvokeShortDesc);

        if (data.LongDescKey != null)
            basicData.itemLongDesc = Localization.Get(data.LongDescKey);

        return basicData;
    }

    private static string GetItemShortDesc(string invokeParam)
    {
        try
        {
            // Expects "command,parameter", e.g. "@GoldShortDesc, 10" gives factor 10. Fewer than
            // two parts, a non-numeric factor or an unknown command all land in the catch, which
            // logs and returns "Error".
            var splitted = invokeParam.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            var command = splitted[0].Trim();
            var parameter = splitted[1].Trim();

            if (command == "@GoldShortDesc")
            {
                int goldFactor = int.Parse(parameter);
                return GoldShortDesc(goldFactor);
            }
            else if (command == "@ItemDesc")
            {
                return ItemShortDesc(parameter);
            }

            throw new NotSupportedException();
        }
        catch (Exception e)
        {
            Log.Error(e.Message);
            return "Error";
        }
    }

    private static string GoldShortDesc(int factor)
    {
        // The amount comes from the user's FomulaBuyGold for this factor, so it follows user
        // state; the text is the gold name in color markup, a line break, then the amount.
        float reward = GameApp.User.FomulaBuyGold(factor);

        return string.Format("[c][F0A855FF]{0}[-][/c]\nx {1:0}",
            TypeID.GetItemName(TypeID.TID_GOLD),
            reward.ToPriceString());
    }

    private static string ItemShortDesc(string key)
    {
        return Localization.Get(key);
    }
}
