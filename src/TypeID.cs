/*
 * Holds template IDs for fixed item types and the arithmetic that classifies or builds IDs.
 * Category checks divide by 10000 and compare the prefix. Make* helpers add an offset to a base
 * value. GetIconName resolves a sprite name from a fixed table, then from localization, then from
 * the data table of the ID's category, and falls back to a default icon.
 */
using System;
using DataModel;
using DorroNo;
using UnityEngine;

public static class TypeID
{
    public const int TID_GOLD = 1000;
    public const int TID_FEVER_POTION = 1001;
    public const int TID_DYNAMITE = 1002;
    public const int TID_CANDY = 1003;
    public const int TID_CURRENT_STAGE_STAR = 1004;
    public const int TID_VIDEO_AD_SKIP_TICKET = 1005;
    public const int TID_ITEM_SET = 1006;

    public const int TID_COOKIE = 2000;
    public const int TID_BITCOIN_PIECE = 2002;

    public const int TID_RANKING_GOLDCOIN = 5000;
    public const int TID_RANKING_SILVERCOIN = 5001;
    public const int TID_RANKING_BRONZECOIN = 5002;

    public const int Invalid = 0;
    public const int PlayerHeroTID = 100001;

    public const int FirstStageTID = 400001;
    public const int LastStageTID = 400013;

    public const int TestStageTID = 400027;

    public const int FirstCargoTID = 300001;
    public const int LastCargoTID = 300030;

    public const int FirstOreTID = 700001;
    public const int LastOreTID = 700028;

    public const int FirstPetTID = 500001;

    public const int FirstDrillTID = 200001;

    public const int FirstTutorialTID = 9000001;
    public const int LastTutorialTID = 9000011;

    public const int ShopVideoAdSkipTID = 3130010;
    public const int DefaultPackageTID = 3140000;

    public static bool IsStage(int tid)
    {
        // Integer division takes the prefix. For example, 400005 / 10000 = 40, and the range check
        // then keeps only 400001 to 400013.
        if (tid / 10000 != 40)
        {
            return false;
        }
        if (tid < FirstStageTID)
        {
            return false;
        }
        if (tid > LastStageTID)
        {
            return false;
        }
        return true;
    }

    public static bool IsSkin(int tid)
    {
        return tid / 10000 == 14;
    }

    public static bool IsPet(int tid)
    {
        return tid / 10000 == 50;
    }

    public static bool IsOre(int tid)
    {
        return tid / 10000 == 70;
    }

    public static int MakeLevelUpCostTID(int unitTID, int targetLv)
    {
        const int filter = 1100000;
        // Only targetLv affects the result. For example, level 3 gives 1100003.
        return filter + targetLv;
    }
    public static int MakeSpecialUnitTID(int unitTID)
    {
        const int filter = 120000;
        // Keeps the last two digits of the unit ID. For example, 100007 gives 7, and the result is
        // 120007.
        int uindex = unitTID % 100;
        return filter + uindex;
    }

    public static int MakeDrillLevelTID(int level)
    {
        const int filter = 210000;
        // Levels below 1101 pass through unchanged. For example, level 5 gives 210005, while 1101
        // wraps to 210000.
        int index = level % 1101;
        return filter + index;
    }

    public static int MakeQuestLevelTID(int tid, int level)
    {
        int ret = tid + 100000 + level;
        return ret;
    }

    public static int MakeRankingCoinTID(int coinType)
    {
        const int filter = 4100001;
        return filter + coinType;
    }

    public static bool IsRelics(int tid)
    {
        // Both bounds are exclusive, so IDs 1010001 to 1019998 count as relics.
        if (1010000 < tid && tid < 1019999)
        {
            return true;
        }
        return false;
    }

    public static long GetTierLevelUpCost(this UnitLevelUpCostTable self, int unitTier)
    {
        switch (unitTier)
        {
            case 1: return self.Tier1;
            case 2: return self.Tier2;
            case 3: return self.Tier3;
            case 4: return self.Tier4;
            case 5: return self.Tier5;
            case 6: return self.Tier6;
            default:
                Log.Error("Invalid Data Exception. UnitLevelUpCostTable (Tier:{0}, TID:{1})", unitTier, self.TID);
                // An out-of-range tier is logged and falls back to the tier 6 cost.
                return self.Tier6;
        }
    }

    public static string GetItemName(int tid)
    {
        // Pets use their own localization key pattern; every other ID uses "<tid>-Name".
        string key = tid + "-Name";
        if (IsPet(tid))
        {
            key = "PET_NAME_" + tid;
        }

        return Localization.Get(key);
    }

    public static string GetIconName(int tid)
    {
        switch (tid)
        {
            case TID_GOLD:
                return "icon_gold";
            case TID_FEVER_POTION:
                return "icon_fever";
            case TID_DYNAMITE:
                return "icon_bomb";
            case TID_CANDY:
                return "icon_candy";
            case TID_CURRENT_STAGE_STAR:
                return "icon_star";
            case TID_COOKIE:
                return "icon_cookie";
            case TID_BITCOIN_PIECE:
                return "icon_bitcoin_piece";
            default:
                {
                    string defIconStringKey = tid + "-Icon";
                    string localizedIconString = Localization.Get(defIconStringKey);
                    // A result equal to the key is treated as no localized entry, so the lookup
                    // moves on to the data tables.
                    if (defIconStringKey != localizedIconString)
                    {
                        return localizedIconString;
                    }

                    DataService dataService = XGameApp.FindService<DataService>();
                    if (dataService != null)
                    {
                        // Category checks are tried in order ore, relic, pet, skin, and only the
                        // first matching category's table is queried.
                        if (IsOre(tid))
                        {
                            OreData orec = dataService.Find<OreData>(tid);
                            if (orec != null)
                            {
                                return orec.Icon;
                            }
                        }
                        else if (IsRelics(tid))
                        {
                            RelicData relicData = dataService.Find<RelicData>(tid);
                            if (relicData != null)
                            {
                                return relicData.Icon;
                            }
                        }
                        else if (IsPet(tid))
                        {
                            PetData petData = dataService.Find<PetData>(tid);
                            if (petData != null)
                            {
                                return petData.Icon;
                            }
                        }
                        else if (IsSkin(tid))
                        {
                            SkinData skinData = dataService.Find<SkinData>(tid);
                            if (skinData != null)
                            {
                                return skinData.Icon;
                            }
                        }
                    }
                }
                break;
        }

        Log.Warning("[TypeID] Undefind icon name, Id:{0}", tid);
        // Reached when no step produced a name, including when DataService is missing or the
        // record is absent.
        return "icon_close";
    }
}
