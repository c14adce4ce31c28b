// Stand-in for the PlayFab SDK's PlayFab.Internal.PlayFabHttp: the hidden DontDestroyOnLoad object whose
// Update hands each answered request to its callback on a later frame, as the SDK's transport does.
// The request itself is answered by the in-process server (PlayFabServer) when it is made.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PlayFab.Internal
{
    public class PlayFabHttp : MonoBehaviour
    {
        private struct Pending
        {
            public int Frame;
            public Action Deliver;
        }

        private static readonly List<Pending> s_pending = new List<Pending>();
        private static PlayFabHttp s_instance;

        /// <summary>Answers the request now and queues its callback for the next frame.</summary>
        internal static void Send<TResult>(string api, bool needsLogin, Func<AccountState, TResult> handler,
            Action<TResult> resultCallback, Action<PlayFabError> errorCallback) where TResult : class
        {
            if (string.IsNullOrEmpty(PlayFabSettings.TitleId))
                throw new InvalidOperationException("Must have PlayFabSettings.TitleId set to call this method");
            if (s_instance == null)
            {
                // Callbacks queued on an object that is gone (an engine reset) are lost with it.
                s_pending.Clear();
                var go = new GameObject("PlayFabHttp");
                go.hideFlags = HideFlags.HideAndDontSave;
                DontDestroyOnLoad(go);
                s_instance = go.AddComponent<PlayFabHttp>();
            }

            TResult result = null;
            PlayFabError error = null;
            try
            {
                result = PlayFabServer.Handle(needsLogin, handler);
            }
            catch (PlayFabServerException e)
            {
                error = new PlayFabError
                {
                    ApiEndpoint = api,
                    Error = e.Code,
                    ErrorMessage = e.Message,
                };
            }

            s_pending.Add(new Pending
            {
                Frame = Time.frameCount,
                Deliver = () =>
                {
                    if (error == null)
                        resultCallback?.Invoke(result);
                    else
                        errorCallback?.Invoke(error);
                },
            });
        }

        internal static void DropPending()
        {
            s_pending.Clear();
        }

        private void Update()
        {
            var due = s_pending.FindAll(p => p.Frame < Time.frameCount);
            s_pending.RemoveAll(p => p.Frame < Time.frameCount);
            foreach (var p in due)
            {
                try
                {
                    p.Deliver();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
