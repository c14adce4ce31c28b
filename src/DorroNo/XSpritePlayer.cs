/*
 * Abstract sprite-sequence animator. Subclasses supply where CurrentSprite and Material go. Play
 * stops any run, then starts CoPlay. Each pass shows the StartIndex/Count slice in the
 * PlayDirection order, spreading PlaySecond across its frames. Further loops are chained as new
 * coroutines until LoopCount is reached. Completion spawns PrefabChain, fires OnComplete and
 * optionally destroys the object. Disabling or destroying the object stops playback and resets the
 * loop counter.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DorroNo
{
    /// <summary>
    /// SpritePlayer
    /// </summary>
    public abstract class XSpritePlayer : MonoBehaviour
    {
        [HideInInspector]
        public string AssetPath;
        /// <summary>
        /// Never set to null through the Sprites setter; null input becomes an empty array.
        /// </summary>
        [SerializeField, HideInInspector]
        private Sprite[] m_sprites = new Sprite[0];

        public SpriteBlendMode BlendMode;

        public float StartDelay;
        [Tooltip("0 이하 무한 루프")]
        public int LoopCount = 1;        
        public float LoopDelay;
        
        public LoopDirection PlayDirection;
        public bool PlayOnStart = true;

        public float PlaySecond = 1.0f;
        /// <summary>
        /// Seconds each frame is shown, recomputed on every pass.
        /// </summary>
        private float m_speed;
        /// <summary>
        /// Passes finished so far. Reset by Stop and on completion.
        /// </summary>
        private int m_loopsPlayed;

        /// <summary>
        /// Together with m_count, selects the slice of m_sprites that is played.
        /// </summary>
        [SerializeField]
        private int m_startIndex;
        [SerializeField]
        private int m_count;

        public bool IsRandomRotation;
        public bool DestroyOnComplete;
        [Tooltip("Complete 이후 재생 될 애니메이션 프리팹")]
        public GameObject PrefabChain;
        public UnityEvent OnComplete;

        protected abstract Sprite CurrentSprite { get; set; }
        protected abstract Material Material { get; set; }

        public Sprite[] Sprites
        {
            get
            {
                return m_sprites;
            }

            set
            {
                // Assigning sprites resets the slice to the whole array. A null value empties it
                // but leaves CurrentSprite unchanged.
                m_startIndex = 0;

                if (value != null)
                {
                    m_sprites = value;
                    m_count = value.Length;
                    CurrentSprite = value.Length > 0 ? value[0] : null;
                }
                else
                {
                    m_sprites = new Sprite[0];
                    m_count = 0;
                }
            }
        }

        public int StartIndex
        {
            get { return m_startIndex; }
            // With 10 sprites, 12 becomes 9 and -3 becomes 0.
            set { m_startIndex = Mathf.Clamp(value, 0, Sprites.Length - 1); }
        }

        public int Count
        {
            get { return m_count; }
            // Count may equal the full length, so with 10 sprites, 15 becomes 10.
            set { m_count = Mathf.Clamp(value, 0, Sprites.Length); }
        }

        public string AssetName
        {
            get
            {
                // A null or empty path gives a null name.
                if (string.IsNullOrEmpty(AssetPath))
                {
                    return null;
                }

                // Resources.Load를 위한 파일명 산출
                return Path.GetFileNameWithoutExtension(AssetPath);
            }
        }

        /// <summary>
        /// End is capped at the array length. With 10 sprites, began 2 and count 3: Forward gives
        /// 2,3,4; Backward gives 4,3,2; PingPong gives 2,3,4,4,3,2, showing the end frame twice.
        /// </summary>
        private int[] GetIndexOrders(int began, int count)
        {
            int end = Mathf.Min(began + count, Sprites.Length);
            var orders = new System.Collections.Generic.List<int>();
            switch (PlayDirection)
            {
                case LoopDirection.Forward:
                    for (int i = began; i < end; i++)
                    {
                        orders.Add(i);
                    }
                    break;
                case LoopDirection.Backward:
                    for (int i = end - 1; i >= began; i--)
                    {
                        orders.Add(i);
                    }
                    break;
                case LoopDirection.PingPong:
                    for (int i = began; i < end; i++)
                    {
                        orders.Add(i);
                    }
                    for (int i = end - 1; i >= began; i--)
                    {
                        orders.Add(i);
                    }
                    break;
            }
            return orders.ToArray();
        }

        public IEnumerator CoPlay(float delay)
        {
            // The sprite is cleared at the start of every pass, so it stays blank through the
            // delay.
            CurrentSprite = null;

            // With nothing to play, the pass ends without looping or firing OnComplete.
            if (Sprites.Length == 0 || Count == 0)
            {
                yield break;
            }

            if (delay > 0)
            {
                yield return new WaitForSeconds(delay);
            }

            // 이펙트 이미지의 다수 트랜스폼 처리를 부드러운 이펙트로 대체 (임시 혹은 예외처리)
            if (IsRandomRotation)
            {
                // Random.Range with ints excludes the upper bound, so the angle is -180 to 170
                // degrees in steps of 10.
                this.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, Random.Range(-18, 18) * 10.0f);
            }

            // Only a warning: GetIndexOrders caps the range, so playback continues with fewer
            // frames.
            if (StartIndex + Count > Sprites.Length)
            {
                Log.Warning("SpriteAnimator index overflow. {0}", gameObject.name);
            }

            int[] indices = GetIndexOrders(m_startIndex, m_count);
            // PlaySecond is split across the frames of one pass. For example, PlaySecond 1 with 4
            // frames shows each for 0.25 s, and PingPong doubles the frames, halving each wait.
            m_speed = 1.0f / indices.Length * PlaySecond;
            for (int i = 0; i < indices.Length; ++i)
            {
                int index = indices[i];
                CurrentSprite = Sprites[index];
                yield return new WaitForSeconds(m_speed);
            }

            // Outside play mode, the first sprite is restored as a preview instead of looping.
            if (Application.isPlaying)
            {
                // Passes are counted up to LoopCount, then it ends. With LoopCount at 0 or below it
                // loops forever. Each further loop is a new coroutine that waits LoopDelay first.
                m_loopsPlayed++;
                if (LoopCount <= 0 || m_loopsPlayed < LoopCount)
                {
                    // Each loop is a separate coroutine, so StopAllCoroutines in Stop ends the
                    // whole chain.
                    StartCoroutine(CoPlay(LoopDelay));
                }
                else
                {
                    m_loopsPlayed = 0;
                    if (PrefabChain != null)
                    {
                        // The chained prefab is created under the same parent as this object.
                        Instantiate(PrefabChain, transform.parent);
                    }

                    CurrentSprite = null;
                    OnComplete.Invoke();
                    if (DestroyOnComplete)
                    {
                        Destroy(gameObject);
                    }
                }
            }
            else
            {
                CurrentSprite = Sprites[0];
            }
        }

        public bool IsValid()
        {
            if (Sprites == null)
            {
                return false;
            }

            return Sprites.Length > 0;
        }

        /// <summary>
        /// Stop runs first, so a running chain is cut off and the loop count restarts from zero.
        /// </summary>
        public void Play()
        {
            Stop();
            StartCoroutine(CoPlay(StartDelay));
        }

        public void Stop()
        {
            CurrentSprite = null;
            m_loopsPlayed = 0;
            StopAllCoroutines();
        }

        #region MonoBehaviour
        protected virtual void Awake()
        {
            CurrentSprite = null;
        }

        protected virtual void Start()
        {
            if (PlayOnStart == true)
            {
                Play();
            }
        }

        protected virtual void OnDestroy()
        {
            Stop();
        }

        /// <summary>
        /// Playback is stopped and cleared on disable. This class does not resume it on re-enable;
        /// Play must be called again.
        /// </summary>
        protected virtual void OnDisable()
        {
            Stop();
        }

        /// <summary>
        /// Editor-time refresh: shows the first sprite as a preview and reapplies the material for
        /// the current BlendMode.
        /// </summary>
        protected virtual void OnValidate()
        {
            CurrentSprite = null;

            if (Sprites.Length > 0)
            {
                CurrentSprite = Sprites[0];
            }

            Material = SpriteBlendModeEx.GetMaterial(BlendMode);
        }
        #endregion

        public override string ToString()
        {
            return $"{AssetName} (Count:{Sprites.Length})";
        }
    }
}
