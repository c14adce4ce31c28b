/*
 * Boots the framework through Unity's load hooks. Before the first scene loads, it loads the path
 * table and creates the service manager object. It then finds the XGameApp in the scene or creates
 * DefaultGameApp, keeps that app across scene loads, and sends it "ApplicationStart". After the
 * scene loads, it sends "ApplicationStarted" to the same app. The second hook relies on AppBase
 * being set by the first.
 */
using UnityEngine;

namespace DorroNo
{
    public sealed class EntryPoint
    {
        public static GameServiceManager ServiceManager { get; private set; }
        public static XGameApp AppBase { get; private set; }

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        private static void RuntimeInitializeBeforeSceneLoad()
        {
            // 경로 컨버터 사용
            PathEx.Load();

            // Creating the object with the component already attached runs
            // GameServiceManager.Awake here, so GameServiceManager.Instance is set before any app
            // code runs.
            var go = new GameObject("ServiceManager", new[] {typeof (GameServiceManager)});
            ServiceManager = go.GetComponent<GameServiceManager>();

            AppBase = Object.FindObjectOfType<XGameApp>();
            if (AppBase == null)
            {
                AppBase = DefaultGameApp.Create();
                Log.Warning("전용 GameApp 오브젝트를 발견할 수 없습니다. DefaultGameApp이 자동 생성 되었습니다.");
            }
            else
            {
                Log.Trace("XGameApp Loaded, {0}", AppBase.name);
            }

            // 새로운 씬을 로드해도 파괴되지 않도록 DontDestroyOnLoad 처리합니다.
            Object.DontDestroyOnLoad(AppBase.gameObject);

            // 어셈블리의 파생 클래스에 대해 메서드를 호출합니다.
            AppBase.SendMessage("ApplicationStart");
        }

        /// <summary>
        /// Runs after the before-scene-load hook, so AppBase is already set by this point.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
        private static void RuntimeInitializeAfterSceneLoad()
        {
            // 어셈블리의 파생 클래스에 대해 메서드를 호출합니다.
            AppBase.SendMessage("ApplicationStarted");
        }
    }
}
