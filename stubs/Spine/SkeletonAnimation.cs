// Stand-in for spine-unity's SkeletonRenderer and SkeletonAnimation components: they hold a Skeleton
// and an AnimationState (made on Awake or first use), and each frame advance the state by
// Time.deltaTime * timeScale. Nothing is rendered headless.
using System;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonRenderer : MonoBehaviour
    {
        public bool pmaVertexColors = true;

        [NonSerialized] protected Skeleton m_skeleton;

        public Skeleton skeleton
        {
            get
            {
                if (m_skeleton == null) Initialize(false);
                return m_skeleton;
            }
        }

        public Skeleton Skeleton { get { return skeleton; } }

        protected bool valid { get { return m_skeleton != null; } }

        /// <summary>Makes a new skeleton (and state); with overwrite false, only when there is none yet.</summary>
        public virtual void Initialize(bool overwrite)
        {
            if (valid && !overwrite) return;
            m_skeleton = new Skeleton();
        }

        protected virtual void Awake()
        {
            Initialize(false);
        }
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        public float timeScale = 1f;
        public bool loop;

        [NonSerialized] AnimationState m_state;
        [SerializeField] string _animationName;

        public AnimationState state
        {
            get
            {
                if (m_state == null) Initialize(false);
                return m_state;
            }
        }

        public AnimationState AnimationState { get { return state; } }

        /// <summary>
        /// Plays the named animation on track 0 (with `loop`); null or empty clears the track.
        /// Setting the name it already plays with the same loop does nothing.
        /// </summary>
        public string AnimationName
        {
            get { return _animationName; }
            set
            {
                if (_animationName == value && !string.IsNullOrEmpty(value)) return;
                _animationName = value;
                if (string.IsNullOrEmpty(value)) state.ClearTrack(0);
                else state.SetAnimation(0, value, loop);
            }
        }

        public override void Initialize(bool overwrite)
        {
            if (valid && m_state != null && !overwrite) return;
            base.Initialize(true);
            m_state = new AnimationState();
            if (!string.IsNullOrEmpty(_animationName)) m_state.SetAnimation(0, _animationName, loop);
        }

        protected virtual void Update()
        {
            if (m_state != null) m_state.Update(Time.deltaTime * timeScale);
        }
    }
}
