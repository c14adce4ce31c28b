/// <summary>
/// ShopData.BuyType values under other names. The real-money packages that UCHudPackage offers are
/// bought through DlgPackageProduct, which grants the bundle only for BuyType.PlatformStorePackage
/// (or EventPackage, the scheduled ones).
/// </summary>
public static class ShopBuyType
{
    public const int RealMoney30Days = (int)BuyType.PlatformStorePackage;
}
