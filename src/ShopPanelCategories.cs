/// <summary>
/// Shop tabs: the category names PageShop is asked to select ("Gold", "Cookie", "Item" are also
/// sent as literals by SceneGameMain and the item controllers) and the ShopData.Tap value of each.
/// Tap is the third digit of the shop TIDs (31TXXXX: the item 3130010 is the video-ad skip ticket,
/// 3140000 + n are the packages), in the order gold, cookie, item, as in Resources/Data/ShopData.
/// </summary>
public static class ShopPanelCategories
{
    public const string Gold = "Gold";
    public const string Cookie = "Cookie";
    public const string Item = "Item";

    public const int TAP_GOLD_INDEX = 1;
    public const int TAP_COOKIE_INDEX = 2;
    public const int TAP_ITEM_INDEX = 3;
}
