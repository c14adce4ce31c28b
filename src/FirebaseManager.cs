using Firebase;
using System.Collections.Generic;
using UnityEngine;
using PlayFab;
using PlayFab.Json;
using DorroNo;
using DorroNo.External;
using Firebase.Database;
using Firebase.Auth;
using Firebase.Unity.Editor;
using Firebase.RemoteConfig;
using System.Threading.Tasks;
using System;

/// <summary>
/// Bridges the login scene to Firebase: custom-token sign-in, realtime database listeners, remote
/// config defaults and the analytics event logger.
/// </summary>
public class FirebaseManager : XBehaviour
{
    const string kMailVersionRef = "GameServer/Notify/GlobalMailVersion";
    const string kInfoConnectRef = ".info/connected";

    bool m_isMaintenance;
    bool isAuthed;
    bool isDatabaseConnected;

    public static bool KeepAlive { get; private set; }
    public FirebaseUser User { get; set; }
    public string AuthToken { get; private set; }
    public bool IsMaintenance { get => m_isMaintenance; set => m_isMaintenance = value; }
    public string ForceUpdateVersion { get; private set; }

    public void RequestAuth()
    {
        // Repeat calls after a successful sign-in do nothing; until the sign-in callback sets
        // isAuthed, a second call starts another token request.
        if (isAuthed) return;
        PlayFabService.ExecuteWithoutPlayStreamEvent("GetFirebaseAuthToken", null, (result) =>
        {
            if (result != null) 
            {
                AuthToken = result.GetStringValue("Token");
                // The token comes from the PlayFab cloud call, so Firebase sign-in only happens
                // after the PlayFab request returns a non-null result.
                FirebaseAuth.DefaultInstance.SignInWithCustomTokenAsync(AuthToken).ContinueWith(task => 
                {
                    if (task.IsCanceled)
                    {
                        Debug.LogError("SignInWithCustomTokenAsync was canceled.");
                        return;
                    }

                    if (task.IsFaulted)
                    {
                        Debug.LogError("SignInWithCustomTokenAsync encountered an error: " + task.Exception);
                        return;
                    }

                    User = task.Result;
                    Debug.LogFormat("User signed in successfully: {0} ({1})", User.DisplayName, User.UserId);

                    // Set last, so a canceled or faulted sign-in leaves isAuthed false and a later
                    // RequestAuth call can retry.
                    isAuthed = true;
                });
            }
        }, true);
    }

    void ConnectReadableDatabase()
    {
        if (isDatabaseConnected == false)
        {
            // Set before subscribing so the listeners are attached once even if this is called
            // again.
            isDatabaseConnected = true;
            DatabaseReference reference = FirebaseDatabase.DefaultInstance
            .GetReference(kMailVersionRef);
            reference.ValueChanged += OnGlobalMainVersionValueChanged;

            reference = FirebaseDatabase.DefaultInstance
            .GetReference(kInfoConnectRef);
            reference.ValueChanged += OnInfoConnectValueChanged;
        }
    }

    void OnInfoConnectValueChanged(object sender, ValueChangedEventArgs e)
    {
        if (e.DatabaseError != null)
        {
            Debug.LogError(e.DatabaseError.Message);
            return;
        }
        
        // Firebase writes true or false at this path; the cast assumes the snapshot value is a
        // bool.
        var currentState = (bool)e.Snapshot.Value;
        // Only a real change raises UpdateConnectState, so repeated reports of the same state send
        // no event.
        if (KeepAlive != currentState)
        {
            KeepAlive = currentState;
            Log.Trace("KeepAlive state changed, {0}", KeepAlive);

            var eventId = (int)GameEventArgs.EventId.UpdateConnectState;
            var args = new GameEventArgs(GameEventArgs.EmptyArgs);
            args.Add("IsConnected", KeepAlive);
            SendEvent(eventId, args);
        }
    }

    void OnGlobalMainVersionValueChanged(object sender, ValueChangedEventArgs e)
    {
        if (e.DatabaseError != null)
        {
            Debug.LogError(e.DatabaseError.Message);
            return;
        }
    }

    protected void Start()
    {
        Log.Trace("Client Version: {0}", Application.version);
        // Applies only to the editor, where the database URL is not taken from the platform config
        // file.
        FirebaseEditorExtensions.SetEditorDatabaseUrl(FirebaseApp.DefaultInstance, "https://game-live.example/");
        ConnectReadableDatabase();

        Log.SetEventLogger(new FirebaseEventLogger());

        // Used until fetched values are activated, and for any key the remote config does not
        // define.
        Dictionary<string, object> defaults = new Dictionary<string, object>
        {
            { "RemoteLocaleData", "{}" },
            { "StorageLiveVersion", "V1" },
        };

        FirebaseRemoteConfig.SetDefaults(defaults);

        // A zero cache lifetime makes every start fetch fresh values instead of reusing cached
        // ones.
        Task fetchTask = FirebaseRemoteConfig.FetchAsync(TimeSpan.Zero);
        fetchTask.ContinueWith(complete => 
        {
            // IsCompleted is also true for faulted or canceled tasks, so activation runs after any
            // finished fetch.
            if (complete.IsCompleted)
            {
                FirebaseRemoteConfig.ActivateFetched();
            }
        });

        AddEventListener((int)GameEventArgs.EventId.ChangeLanguage, (sender, e) => 
        {
            var prevLang = (string)e["PrevLang"];
            var currLang = (string)e["CurrLang"];
        });
    }
}
