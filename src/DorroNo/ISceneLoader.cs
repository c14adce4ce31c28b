/*
 * Base for scene loaders. Load starts the subclass's OnAsyncLoad as a coroutine on this behaviour
 * and returns it, so a caller can yield on the load.
 */
using System.Collections;
using UnityEngine;

namespace DorroNo
{
    public abstract class ISceneLoader : MonoBehaviour
    {
        public Coroutine Load(string prevSceneName, string targetSceneName)
        {
            return StartCoroutine(OnAsyncLoad(prevSceneName, targetSceneName));
        }

        protected abstract IEnumerator OnAsyncLoad(string prevSceneName, string targetSceneName);
    }
}
