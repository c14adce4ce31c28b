/// <summary>
/// Purchase kinds numbered from 1, so a default zero matches no member.
/// </summary>
public enum BuyType
{
	Cookie			= 0x1,
	VideoAd			= 0x2,
	RewardAd		= 0x3,

	PlatformStoreCookie	= 0X4,
	PlatformStorePackage= 0X5,
	EventPackage		= 0X6,
	PlatformStorePackageLimited = 0X7,
}
