/*
 * Keeps one shared input-blocking control. SetActive(true) creates it under the UIRoot, or
 * re-parents it under the current UIRoot once the active scene name has changed. SetActive(false)
 * destroys it. Each live instance calls SetActive(true) on every active-scene change, so the
 * blocker follows scene switches until it is released.
 */
using UnityEngine.SceneManagement;

namespace DorroNo
{
    public class EzInputBlock : EzControl
    {
        private static EzInputBlock mInstance = null;
        private static string mActiveSceneName = null;

        public static void SetActive(bool isActive)
        {
            if (isActive)
            {
                if (!mInstance)
                {
                    mInstance = Create<EzInputBlock>("EzInputBlock");
                    var activeScene = SceneManager.GetActiveScene();
                    mActiveSceneName = activeScene.name;
                }
                else
                {
                    var activeScene = SceneManager.GetActiveScene();
                    var activeSceneName = activeScene.name;
                    // Scenes are compared by name only, so activating a scene with the same name
                    // does not trigger the re-parent.
                    if (mActiveSceneName != activeSceneName)
                    {
                        mActiveSceneName = activeSceneName;
                        var uiroot = FindObjectOfType<UIRoot>();
                        mInstance.transform.SetParent(uiroot.transform);
                    }
                }
            }
            else
            {
                if (mInstance)
                {
                    Destroy(mInstance.gameObject);
                    mInstance = null;
                }
            }
        }

        protected override void OnInit()
        {
            // The handler must be removed in OnRelease, or the static event would keep calling
            // into a destroyed instance.
            SceneManager.activeSceneChanged += OnActiveSceneChanged;
        }

        private void OnActiveSceneChanged(Scene arg0, Scene arg1)
        {
            SetActive(true);
        }

        protected override void OnRelease()
        {
            SceneManager.activeSceneChanged -= OnActiveSceneChanged;
            // Destroy is deferred, so SetActive(false) clears the instance at once and here it is
            // cleared only if it is still this one. A later SetActive(true) then creates a fresh one.
            if (mInstance == this)
            {
                mInstance = null;
            }
        }
    }
}
