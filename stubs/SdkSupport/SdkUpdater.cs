// Stand-in support for the SDK stand-ins (not a library of its own): a hidden MonoBehaviour that runs
// the SDKs' callbacks on later frames, as the native plugins answer on a later frame on a device.
using System;
using System.Collections;
using UnityEngine;

namespace StandIn.Sdk
{
    internal sealed class SdkUpdater : MonoBehaviour
    {
        private static SdkUpdater s_instance;

        private static SdkUpdater Instance
        {
            get
            {
                if (s_instance == null)
                {
                    var go = new GameObject("[SdkUpdater]");
                    go.hideFlags = HideFlags.HideAndDontSave;
                    DontDestroyOnLoad(go);
                    s_instance = go.AddComponent<SdkUpdater>();
                }
                return s_instance;
            }
        }

        /// <summary>Runs a routine on the hidden updater (its first step runs at once).</summary>
        public static void Run(IEnumerator routine)
        {
            Instance.StartCoroutine(routine);
        }

        /// <summary>Calls action on the next frame.</summary>
        public static void NextFrame(Action action)
        {
            Run(CallLater(action));
        }

        private static IEnumerator CallLater(Action action)
        {
            yield return null;
            action();
        }
    }
}
