/*
 * Links the current PlayFab player to Facebook, Google Play or Twitter. A tap picks the platform's
 * link coroutine, and LinkAndFinish runs it. Each coroutine signs in through LoginService, then
 * calls PlayFab's link API and waits on a local flag until the callback fires. The shared
 * m_isLinked result then decides whether the platform type is saved and which message is shown.
 */
using System.Collections;
using PlayFab; using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.Events;
using DorroNo;
using DorroNo.External;

public class DlgInterlock : EzDialog
{
    /// <summary>
    /// Set by the link callbacks; cleared when a link attempt starts.
    /// </summary>
    public bool m_isLinked;

    public static void Show(UnityAction<EzDialog> closeListener = null)
    {
        DlgInterlock dialog = EzUI.OpenDialog<DlgInterlock>("CP_Interlock_Select", closeListener);
        dialog.SetDataSource(new Hashtable());
    }

    public override void SetDataSource(Hashtable dataSource)
    {
    }

    public void TapFacebookLogin()
    {
        LinkPlatform(LoginPlatform.Facebook);
    }

    public void TapGooglePlayLogin()
    {
        LinkPlatform(LoginPlatform.GooglePlay);
    }

    public void TapTwitterLogin()
    {
        LinkPlatform(LoginPlatform.Twitter);
    }

    /// <summary>
    /// An unmatched platform leaves link null; LinkAndFinish then skips straight to the failure
    /// path.
    /// </summary>
    private void LinkPlatform(LoginPlatform platform)
    {
        IEnumerator link = null;
        if (platform == LoginPlatform.Facebook)
        {
            link = LinkFacebook();
        }
        else if (platform == LoginPlatform.GooglePlay)
        {
            link = LinkGooglePlay();
        }
        else if (platform == LoginPlatform.Twitter)
        {
            link = LinkTwitter();
        }
        // PostProcessLogin and EndedLoginProgress run once the link coroutine has finished.
        StartCoroutine(LinkAndFinish(platform, link));
    }

    private IEnumerator LinkAndFinish(LoginPlatform platform, IEnumerator link)
    {
        // Reset before each attempt so a previous success can't count for this one.
        m_isLinked = false;
        if (link != null)
        {
            yield return StartCoroutine(link);
        }
        // The error argument is the inverse of the link result, so the platform type is stored
        // only after a successful link.
        PostProcessLogin(platform, !m_isLinked);
        EndedLoginProgress(m_isLinked);
    }

    private IEnumerator LinkFacebook()
    {
        ILoginPlatform platform = LoginService.CreatePlatform(LoginPlatform.Facebook);
        yield return LoginService.StartLogin(platform);
        if (!platform.IsLoggedIn)
        {
            Log.Trace("User cancelled facebook login.");
        }
        else
        {
            LinkFacebookAccountRequest obj = new LinkFacebookAccountRequest();
            obj.AccessToken = Facebook.Unity.AccessToken.CurrentAccessToken.TokenString;
            // ForceLink asks PlayFab to link even if this Facebook account is already tied to
            // another player.
            obj.ForceLink = true;
            LinkFacebookAccountRequest request = obj;
            bool keepWaiting = true;
            PlayFabClientAPI.LinkFacebookAccount(request, delegate
            {
                Lw.Debug("Link FaceBook");
                m_isLinked = true;
                keepWaiting = false;
            }, delegate
            {
                Lw.Debug("Failed Link FaceBook");
                m_isLinked = false;
                keepWaiting = false;
            });
            // Suspends the coroutine until either callback clears keepWaiting, so LinkAndFinish
            // reads m_isLinked only after PlayFab answers.
            yield return new WaitWhile(() => keepWaiting);
        }
    }

    private IEnumerator LinkTwitter()
    {
        ILoginPlatform platform = LoginService.CreatePlatform(LoginPlatform.Twitter);
        yield return LoginService.StartLogin(platform);
        if (!platform.IsLoggedIn)
        {
            Log.Trace("User cancelled twitter login.");
        }
        else
        {
            LinkCustomIDRequest obj = new LinkCustomIDRequest();
            // Twitter and Google Play both use custom-ID linking, and the prefixes keep the two
            // platforms' ids distinct.
            obj.CustomId = "TwitterId-" + platform.User.Id;
            LinkCustomIDRequest request = obj;
            bool keepWaiting = true;
            PlayFabClientAPI.LinkCustomID(request, delegate
            {
                Lw.Debug("Link Twitter");
                m_isLinked = true;
                keepWaiting = false;
            }, delegate
            {
                Lw.Debug("Failed Link Twitter");
                // This failure callback shows the failure message itself and leaves m_isLinked as
                // LinkAndFinish reset it, false.
                EndedLoginProgress(false);
                keepWaiting = false;
            });
            yield return new WaitWhile(() => keepWaiting);
        }
    }

    private IEnumerator LinkGooglePlay()
    {
        ILoginPlatform platform = LoginService.CreatePlatform(LoginPlatform.GooglePlay);
        yield return LoginService.StartLogin(platform);
        if (!platform.IsLoggedIn)
        {
            Log.Trace("User cancelled twitter login.");
        }
        else
        {
            LinkCustomIDRequest obj = new LinkCustomIDRequest();
            obj.CustomId = "GooglePlay-" + platform.User.Id;
            LinkCustomIDRequest request = obj;
            bool keepWaiting = true;
            PlayFabClientAPI.LinkCustomID(request, delegate
            {
                Lw.Debug("Link GooglePlay");
                m_isLinked = true;
                keepWaiting = false;
            }, delegate
            {
                Lw.Debug("Failed Link GooglePlay");
                m_isLinked = false;
                keepWaiting = false;
            });
            yield return new WaitWhile(() => keepWaiting);
        }
    }

    /// <summary>
    /// Saves the platform under "LoginPlatformType" only when error is false, and returns whether
    /// it did.
    /// </summary>
    private bool PostProcessLogin(LoginPlatform platform, bool error)
    {
        if (!error)
        {
            Cookie.SetInt("LoginPlatformType", (int)platform);
            return true;
        }
        return false;
    }

    private void EndedLoginProgress(bool success)
    {
        if (success)
        {
            DlgMessageBox.Show(Localization.Get("TEXT_AUTH_COMPLETE"), MessageBoxType.Ok, null, "OK", "TEXT_NOTICE");
        }
        else
        {
            DlgMessageBox.Show(Localization.Get("TEXT_AUTH_FAILED"), MessageBoxType.Ok, null, "OK", "TEXT_NOTICE");
        }
    }
}
