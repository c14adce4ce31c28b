using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace DorroNo
{
    /// <summary>
    /// The ISceneLoader of the "FadeLoading" scene: waits FadeTime (the fade out; nothing is drawn
    /// here), swaps the previous scene for the target, waits FadeTime again (the fade in), lifts the
    /// input block and unloads its own scene, so the loader is gone once the change is over.
    /// </summary>
    public class FadeSceneLoader : ISceneLoader
    {
        public float FadeTime = 0.3f;

        protected override IEnumerator OnAsyncLoad(string prevSceneName, string targetSceneName)
        {
            // 페이드 아웃
            yield return new WaitForSeconds(FadeTime);

            yield return SceneManager.UnloadSceneAsync(prevSceneName);
            yield return SceneManager.LoadSceneAsync(targetSceneName, LoadSceneMode.Additive);
            SceneManager.SetActiveScene(SceneManager.GetSceneByName(targetSceneName));

            // 페이드 인
            yield return new WaitForSeconds(FadeTime);

            // The scene that started the change is gone with its coroutine, so the block is lifted here.
            EzInputBlock.SetActive(false);
            SceneManager.UnloadSceneAsync(gameObject.scene.name);
        }
    }
}
