/*
 * Keeps a local cache of the player's mail and syncs it with PlayFab cloud script calls that list,
 * open and delete expired mail. Each non-null reply updates the cache and sends a game event. That
 * event carries either the mail id with the remaining count, or the whole list. A null reply
 * leaves the cache unchanged and sends nothing. Listing is throttled, so requests made within five
 * seconds of the last one reuse the cache.
 */
using FL;
using Newtonsoft.Json.Linq;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using Protocol;
using UnityEngine.Events;
using DorroNo;
using DorroNo.External;

public class MailBoxManager : XBehaviour
{
    private PlayerMailList m_cacheMailList = new PlayerMailList();

    public void ShowMailBoxDialog(UnityAction<EzDialog> closedListener)
    {
        DlgMailBox.Show(closedListener);
    }

    /// <summary>
    /// Scans from the end and removes the first match only. An unknown id leaves the list
    /// unchanged.
    /// </summary>
    private void RemoveCachedMail(string mailId)
    {
        for (int i = m_cacheMailList.Count - 1; i >= 0; --i)
        {
            var mail = m_cacheMailList[i];
            if (mail.Id != mailId)
                continue;

            m_cacheMailList.RemoveAt(i);
            break;
        }
    }

    public void RequestOpenMail(PlayerMail mail)
    {
        // The matching Exit sits in the callback before the null check, so it runs whenever the
        // callback does.
        NetWait.Enter(this);
        var request = new ed<string>(mail.Id);
        PlayFabService.ExecuteWithoutPlayStreamEvent("OpenPlayerMail", request, delegate (JsonObject result)
        {
            NetWait.Exit(this);
            if (result != null)
            {
                // Uses the id from the server reply rather than the mail passed in, so the cache
                // follows what the server reports.
                var mailId = SimpleJsonEx.GetStringValue(result, "MailId");
                RemoveCachedMail(mailId);
                // Nofity opened mail
                SendEvent(4608, new GameEventArgs
                {
                    { "MailId", mailId },
                    { "RemainMailCount", m_cacheMailList.Count }
                });
            }
        });
    }

    public void RequestDeleteExpiredMail(PlayerMail mail)
    {
        var request = new ed<string>(mail.Id);
        PlayFabService.ExecuteWithoutPlayStreamEvent("DeleteExpiredPlayerMail", request, delegate (JsonObject result)
        {
            if (result != null)
            {
                var mailId = SimpleJsonEx.GetStringValue(result, "MailId");
                RemoveCachedMail(mailId);
                // Nofity deleted mail
                SendEvent(4609, new GameEventArgs
                {
                    { "MailId", mailId },
                    { "RemainMailCount", m_cacheMailList.Count }
                });
            }
        });
    }

    public void RequestGetMails()
    {
        if (!PlayFabClientAPI.IsClientLoggedIn())
        {
            Log.Warning("Cient not logged in.");
            return;
        }

        // Within five seconds of the last recorded request, the cached list is sent as event 4610
        // and the server is not contacted.
        if (!UtcTimeTable.IsTimeOverSeconds("MailBoxRequestTime", 5.0d))
        {
            // Show cached list
            SendEvent(4610, new GameEventArgs
            {
                { "MailList", m_cacheMailList }
            });
            return;
        }

        // Record to check remote time
        UtcTimeTable.RecordTime("MailBoxRequestTime");

        NetWait.Enter(this);
        PlayFabService.ExecuteWithoutPlayStreamEvent("GetPlayerMails", null, delegate (JsonObject result)
        {
            NetWait.Exit(this);
            if (result != null)
            {
                m_cacheMailList = SimpleJsonEx.Deserialize<PlayerMailList>(result, "Mails");
                // Nofity updated list
                SendEvent(4610, new GameEventArgs
                {
                    { "MailList", m_cacheMailList }
                });
            }
        });
    }
}
