using UnityEngine;
using UnityEngine.SceneManagement;

namespace DorroNo
{
    /// <summary>
    /// Base of the app object that EntryPoint finds or creates. It turns the ApplicationStart and
    /// ApplicationStarted messages, the pause message and the scene events into the On* hooks,
    /// and gives the services, the network manager and the scene to every script.
    /// </summary>
    public abstract class XGameApp : MonoBehaviour
    {
        public static string DeviceUniqueIdentifier
        {
            get { return SystemInfo.deviceUniqueIdentifier; }
        }

        public static NetworkManager Net { get; private set; }

        protected static GameServiceManager ServiceManager
        {
            get { return EntryPoint.ServiceManager; }
        }

        public static T FindService<T>() where T : class, IService
        {
            return ServiceManager.FindService<T>();
        }

        public static XScene FindGameScene()
        {
            return FindObjectOfType<XScene>();
        }

        public string ActiveSceneName
        {
            get { return SceneManager.GetActiveScene().name; }
        }

        protected virtual void OnApplicationStart() { }
        protected virtual void OnApplicationStarted() { }
        protected virtual void OnApplicationPaused() { }
        protected virtual void OnApplicationResume() { }
        protected virtual void OnSceneLoaded(Scene scene, LoadSceneMode mode) { }
        protected virtual void OnSceneUnloaded(Scene scene) { }

        /// <summary>
        /// Sent by EntryPoint before the first scene loads.
        /// </summary>
        private void ApplicationStart()
        {
            Net = gameObject.AddComponent<NetworkManager>();
            SceneManager.sceneLoaded += OnSceneLoaded;
            SceneManager.sceneUnloaded += OnSceneUnloaded;
            OnApplicationStart();
        }

        /// <summary>
        /// Sent by EntryPoint after the first scene has loaded.
        /// </summary>
        private void ApplicationStarted()
        {
            OnApplicationStarted();
        }

        private void OnApplicationPause(bool paused)
        {
            if (paused)
                OnApplicationPaused();
            else
                OnApplicationResume();
        }

        protected void OnDestroy()
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
            SceneManager.sceneUnloaded -= OnSceneUnloaded;
        }
    }
}
