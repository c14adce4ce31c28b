/*
 * Plays every sprite of a UISprite's atlas as a frame animation in name order. Start gathers and
 * sorts the atlas sprite names and may call Play; Play stops any run and starts a coroutine that
 * waits StartDelay, picks a random rotation, scale and time scale, and shows each frame for an
 * equal share of the play time. It then either starts another pass after LoopDelay or finishes by
 * spawning PrefabChain, clearing the sprite, raising OnComplete and optionally destroying itself.
 * Stop, also called on disable and destroy, clears the sprite, the pass counter and all
 * coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace DorroNo
{
    [RequireComponent(typeof(UISprite))]
    public class UISpriteAtlasPlayer : MonoBehaviour
    {
        public SpriteBlendMode BlendMode;

        /// <summary>
        /// The tooltip says a LoopCount of 0 or below loops forever.
        /// </summary>
        [Tooltip(@"0 이하 무한 루프")]
        public int LoopCount = 1;
        public float PlaySecond = 1f;
        public float TimeScaleMin = 1f;
        public float TimeScaleMax = 1f;
        public float StartDelay;
        public float LoopDelay;
        public LoopDirection PlayDirection;

        [Range(0, 1)]
        public float RandomScaleMin = 1f;

        [Range(1, 2)]
        public float RandomScaleMax = 1f;
        public bool IsRandomRotation;

        public bool DestroyOnComplete;
        public bool PlayOnStart = true;

        [Tooltip(@"Complete 이후 재생 될 애니메이션 프리팹")]
        public GameObject PrefabChain;

        public bool AutoSnap = true;

        public UnityEvent OnComplete;

        private UISprite m_sprite;
        private List<string> m_spriteNames = new List<string>();
        /// <summary>
        /// Passes finished in the current run; Stop and the final pass reset it to 0.
        /// </summary>
        private int m_loopsPlayed;

        protected void Awake()
        {
            m_sprite = GetComponent<UISprite>();
            // Clears the sprite so nothing shows until the first frame.
            m_sprite.spriteName = null;
        }

        protected void Start()
        {
            if (m_sprite.atlas != null)
            {
                var spriteList = m_sprite.atlas.spriteList;

                for (int i = 0; i < spriteList.Count; ++i)
                {
                    UISpriteData data = spriteList[i];
                    m_spriteNames.Add(data.name);
                }

                // Sorting makes frame order follow sprite names, e.g. fx_01, fx_02, fx_03.
                m_spriteNames.Sort();
            }

            if (PlayOnStart)
            {
                Play();
            }
        }

        protected virtual void OnDestroy()
        {
            Stop();
        }

        protected virtual void OnDisable()
        {
            Stop();
        }

        protected virtual void OnValidate()
        {
            m_sprite = GetComponent<UISprite>();
            m_sprite.spriteName = null;
            m_sprite.material = SpriteBlendModeEx.GetMaterial(BlendMode);
        }

        private int[] GetIndexOrders(int began, int count)
        {
            // For began 0 and count 3: Forward gives 0,1,2; Backward 2,1,0; PingPong 0,1,2,2,1,0,
            // so the last frame shows twice at the turn.
            int end = began + count;
            List<int> checker = new List<int>();

            switch (PlayDirection)
            {
                case LoopDirection.Forward:
                    {
                        for (int i = began; i < end; ++i)
                        {
                            checker.Add(i);
                        }
                    }
                    break;
                case LoopDirection.Backward:
                    {
                        for (int i = end - 1; i >= 0; --i)
                        {
                            checker.Add(i);
                        }
                    }
                    break;
                case LoopDirection.PingPong:
                    {
                        for (int i = began; i < end; ++i)
                        {
                            checker.Add(i);
                        }

                        for (int i = end - 1; i >= 0; --i)
                        {
                            checker.Add(i);
                        }
                    }
                    break;
            }

            return checker.ToArray();
        }

        public void Play()
        {
            // Stopping first ends any earlier run, including a queued loop pass, before the new
            // one begins.
            Stop();
            StartCoroutine(CoPlay(StartDelay));
        }

        public void Stop()
        {
            m_sprite.spriteName = null;
            m_loopsPlayed = 0;
            // This also ends a loop pass started by CoPlay, since each pass runs in its own
            // coroutine.
            StopAllCoroutines();
        }

        private IEnumerator CoPlay(float delay)
        {
            int count = m_spriteNames.Count;

            if (count <= 0)
            {
                yield break;
            }

            if (delay > 0)
            {
                yield return new WaitForSeconds(delay);
            }

            if (IsRandomRotation)
            {
                // Random.Range with ints excludes the top, so the angle is a multiple of 10 from
                // -180 to 170 degrees.
                transform.localRotation = Quaternion.Euler(0, 0, Random.Range(-18, 18) * 10);
            }

            // Scales are picked in tenths: min 0.8 and max 1.2 become 8 and 12, and
            // Random.Range(8, 13) yields 8 to 12, a scale of 0.8 to 1.2.
            int scaleMin = (int)(RandomScaleMin * 10);
            int scaleMax = (int)(RandomScaleMax * 10);
            float scale = 1f;

            if (scaleMin != scaleMax)
            {
                scale = Random.Range(scaleMin, scaleMax + 1) * 0.1f;
            }

            int[] indices = GetIndexOrders(0, count);
            float timeScale = TimeScaleMax;

            if (TimeScaleMin != TimeScaleMax)
            {
                timeScale = Random.Range(TimeScaleMin, TimeScaleMax);
            }

            float playTime = PlaySecond * timeScale;
            // Per-frame wait is (1 / frames) * play time; e.g. 10 frames, PlaySecond 1 and time
            // scale 1 give 0.1 seconds each.
            float speed = 1.0f / indices.Length * playTime;

            for (int i = 0; i < indices.Length; ++i)
            {
                int index = indices[i];
                m_sprite.spriteName = m_spriteNames[index];

                if (AutoSnap)
                {
                    m_sprite.MakePixelPerfect();
                }

                transform.localScale = new Vector3(scale, scale, 1f);

                yield return new WaitForSeconds(speed);
            }

            // In edit mode the pass ends here, with no looping or completion.
            if (Application.isPlaying)
            {
                // Passes are counted up to LoopCount, so a replay runs the full count again.
                m_loopsPlayed++;

                if (LoopCount <= 0 || m_loopsPlayed < LoopCount)
                {
                    // Each later pass runs as a new coroutine, which rolls a new rotation, scale
                    // and time scale.
                    StartCoroutine(CoPlay(LoopDelay));
                }
                else
                {
                    m_loopsPlayed = 0;
                    if (PrefabChain != null)
                    {
                        // The chained prefab is created as a sibling under the same parent.
                        Instantiate(PrefabChain, transform.parent);
                    }

                    m_sprite.spriteName = null;
                    OnComplete.Invoke();

                    if (DestroyOnComplete)
                    {
                        Destroy(gameObject);
                    }
                }
            }
        }
    }
}
