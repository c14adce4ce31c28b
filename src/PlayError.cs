/*
 * Gathers affordability checks that also report the shortfall to the player. Each check shows an
 * OK message box with a localized error and returns true when the player cannot pay, so callers
 * stop when the result is true. NoticeNetError only shows the message.
 */
using DataModel;

public static class PlayError
{
    public static bool NotEnoughGameMoney(long price)
    {
        // Equal to the price counts as enough. For example, 100 gold against a price of 100
        // passes.
        if (GameApp.User.GameMoney < price)
        {
            DlgMessageBox.Show(Localization.Get("SYS_ERR_GOLD"), MessageBoxType.Ok);
            return true;
        }
        return false;
    }

    public static bool NotEnoughCookies(long price)
    {
        if (GameApp.User.Cash < price)
        {
            DlgMessageBox.Show(Localization.Get("SYS_ERR_COOKIE"), MessageBoxType.Ok);
            return true;
        }
        return false;
    }

    public static bool NotEnoughOres(int TID, long reqCount)
    {
        int hasCount = GameApp.User.Cargo.GetOresCountByTID(TID);
        if (hasCount < reqCount)
        {
            DlgMessageBox.Show(Localization.Get("SYS_ERR_ORE"), MessageBoxType.Ok);
            return true;
        }
        return false;
    }

    public static void NoticeNetError()
    {
        DlgMessageBox.Show(Localization.Get("ERR_SERVER_NOT_CONNECTED"), MessageBoxType.Ok);
    }

    public static bool NotEnoughStageStar(int stageTID, long price)
    {
        PlayerStage st = GameApp.User.FindPlayerStage(stageTID);

        // A stage the player has no record of is treated as having zero stars.
        if (st == null || st.CollectedStarCount < price)
        {
            DlgMessageBox.Show(Localization.Get("SYS_ERR_STAR"), MessageBoxType.Ok);
            return true;
        }
        return false;
    }
}
