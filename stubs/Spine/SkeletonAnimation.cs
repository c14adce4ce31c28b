// Stand-in for spine-unity's SkeletonRenderer and SkeletonAnimation components: they hold a Skeleton
// and an AnimationState, and each frame advance the state by Time.deltaTime * timeScale.
// Nothing is rendered headless.
using System;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonRenderer : MonoBehaviour
    {
        public bool pmaVertexColors = true;

        // Made with the component, so a copy of the component gets its own.
        [NonSerialized] Skeleton m_skeleton = new Skeleton();

        public Skeleton skeleton { get { return m_skeleton; } }
        public Skeleton Skeleton { get { return m_skeleton; } }

        /// <summary>With overwrite, starts again from a new skeleton; otherwise keeps the current one.</summary>
        public virtual void Initialize(bool overwrite)
        {
            if (overwrite) m_skeleton = new Skeleton();
        }
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        public float timeScale = 1f;
        public bool loop;

        [NonSerialized] AnimationState m_state = new AnimationState();
        // The starting animation set in the editor (Prefabs.json "fields"), then the one playing.
        [SerializeField] string m_animationName;

        public AnimationState state { get { return m_state; } }
        public AnimationState AnimationState { get { return m_state; } }

        /// <summary>
        /// Plays the named animation on track 0 (looping when `loop` is set); null or empty clears
        /// the track. Setting the name that is already set does nothing.
        /// </summary>
        public string AnimationName
        {
            get { return m_animationName; }
            set
            {
                if (m_animationName == value) return;
                m_animationName = value;
                if (string.IsNullOrEmpty(value)) m_state.ClearTrack(0);
                else m_state.SetAnimation(0, value, loop);
            }
        }

        /// <summary>With overwrite, also starts again from a new animation state (its listeners are dropped)
        /// playing the current animation name from its start.</summary>
        public override void Initialize(bool overwrite)
        {
            base.Initialize(overwrite);
            if (overwrite)
            {
                m_state = new AnimationState();
                if (!string.IsNullOrEmpty(m_animationName)) m_state.SetAnimation(0, m_animationName, loop);
            }
        }

        protected virtual void Update()
        {
            m_state.Update(Time.deltaTime * timeScale);
        }
    }
}
