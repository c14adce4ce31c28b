/*
 * Runs a subclass's CoPlay coroutine, but only in play mode. Play starts it on Start when
 * playOnStart is set. Disabling the component stops it and sets a flag, so every later enable
 * restarts it from the beginning.
 */
using System.Collections;
using UnityEngine;

namespace DorroNo
{
    public abstract class XPlayableBehaviour : MonoBehaviour
    {
        public bool playOnStart;

        bool m_disabled = false;

        protected abstract IEnumerator CoPlay();

        public void Play()
        {
            if (!Application.isPlaying)
            {
                return;
            }

            // Starting the coroutine by its string name is what lets Stop and OnDestroy end it
            // with StopCoroutine("CoPlay").
            StartCoroutine("CoPlay");
        }

        public void Stop()
        {
            if (!Application.isPlaying)
            {
                return;
            }

            StopCoroutine("CoPlay");
        }

        protected virtual void OnEnable()
        {
            if (!Application.isPlaying)
            {
                return;
            }

            // m_disabled is set on the first disable and never cleared. The first enable therefore
            // plays only through Start, and every enable after a disable calls Play.
            if (m_disabled)
            {
                Play();
            }
        }

        protected virtual void OnDisable()
        {
            if (!Application.isPlaying)
            {
                return;
            }

            Stop();
            m_disabled = true;
        }

        protected virtual void Start()
        {
            if (!Application.isPlaying)
            {
                return;
            }

            if (playOnStart)
            {
                Play();
            }
        }

        protected virtual void OnDestroy()
        {
            if (!Application.isPlaying)
            {
                return;
            }

            StopCoroutine("CoPlay");
        }
    }
}
