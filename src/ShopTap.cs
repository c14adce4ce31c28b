/// <summary>
/// ShopData.Tap values by colour; the yellow tab is the gold tab (ShopPanel expects gold bundles
/// there).
/// </summary>
public static class ShopTap
{
    public const int Yellow = ShopPanelCategories.TAP_GOLD_INDEX;
}
