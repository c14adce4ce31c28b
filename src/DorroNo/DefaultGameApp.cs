/*
 * Fallback app that EntryPoint creates when the scene has no XGameApp. On start it registers three
 * services in a fixed order, and it does nothing once start-up is finished.
 */
using UnityEngine;

namespace DorroNo
{
    public sealed class DefaultGameApp : XGameApp
    {
        public static XGameApp Create()
        {
            var go = new GameObject("@DefaultGameApp");
            return go.AddComponent<DefaultGameApp>();
        }

        protected override void OnApplicationStart()
        {
            Log.Trace("DefaultGameApp Start.");

            // AddService initializes each service as it is added. EventService therefore exists
            // before the other two are initialized.
            ServiceManager.AddService<EventService>();
            ServiceManager.AddService<DataService>();
            ServiceManager.AddService<DataStorageService>();
        }

        protected override void OnApplicationStarted()
        {
        }
    }
}
