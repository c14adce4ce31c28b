/*
 * Base MonoBehaviour that supplies a shared PlayFab error logger. For banned accounts it also
 * freezes time and shows a notice that sends the player to the Splash scene.
 */
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using DorroNo;


public class PlayFabBehaviour : MonoBehaviour
{
    public static void LogFailure(PlayFabError error)
    {
        Log.Warning("PlayFab Error: {0}({1})", error.GenerateErrorReport(), error.Error);

        if (error.Error == PlayFabErrorCode.ServiceUnavailable)
        {
            Log.Warning("PlayFabErrorCode.ServiceUnavailable");
        }
        if (error.Error == PlayFabErrorCode.AccountBanned)
        {
            Log.Warning("PlayFabErrorCode.AccountBanned");

            // Setting timeScale to 0 halts time-scaled gameplay while the notice is open, and the
            // close handler restores it to 1.
            Time.timeScale = 0;
            DlgMessageBox.Show(Localization.Get("SYS_ERR_BANNED_USER", true), MessageBoxType.Ok,
            (EzDialog d) =>
            {
                Time.timeScale = 1;
                XScene scene = FindObjectOfType<XScene>();
                if (scene != null)
                    scene.ChangeScene("Splash", "FadeLoading");
            }, "OK", "TEXT_NOTICE", NGUIText.Alignment.Left);
        }
    }
}
