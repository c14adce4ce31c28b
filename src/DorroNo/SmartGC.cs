/*
 * Unloads unused assets and forces a garbage collection once the mouse has not been held and the
 * screen not touched for a set time. FixedUpdate adds up idle physics-step time and resets it on
 * any press. When the total passes repeatTime, it starts one unload coroutine. The coroutine
 * handle also stops a second pass from starting while one is running. The coroutine clears the
 * handle and the counter when it finishes, and disabling the component cancels it.
 */
using System.Collections;
using UnityEngine;

namespace DorroNo {
    /// <summary>
    /// 没有操作的情况下进行 GC
    /// </summary>
    public class SmartGC : MonoBehaviour {
        /// <summary>
        /// 执行间隔时间
        /// </summary>
        public float repeatTime = 60;

        Coroutine m_coroutine;

        float m_accTime;

        protected void Start()
        {
            // Clamps the interval to at least 10 seconds, so a configured 3 becomes 10.
            repeatTime = Mathf.Max(10, repeatTime);
            m_accTime = 0;
        }

        protected void OnDisable()
        {
            StopAllCoroutines();
            m_coroutine = null;
        }

        IEnumerator CoUnloadAssets()
        {
            Profiler profile = Profiler.Start("AutoGC");
            yield return Resources.UnloadUnusedAssets();
            System.GC.Collect();
            m_coroutine = null;
            m_accTime = 0;
        }

        protected void FixedUpdate()
        {
            // 鼠标按下时不 GC，避免导致卡顿影响体验
            bool isMouseDown = Input.GetMouseButton(0) || Input.touchCount > 0;
            if (isMouseDown)
            {
                m_accTime = 0;
            }
            else
            {
                m_accTime += Time.fixedDeltaTime;
                if (m_accTime > repeatTime)
                {
                    if (m_coroutine == null)
                    {
                        m_coroutine = StartCoroutine(CoUnloadAssets());
                    }
                    else
                    {
                        // A pass is already running, so the idle count starts over instead of
                        // queuing another pass.
                        m_accTime = 0;
                    }
                }
            }
        }
    }
}
