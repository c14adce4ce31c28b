/*
 * Base behaviour for the game's controls that maps Unity's Awake and OnDestroy onto the OnInit and
 * OnRelease hooks. It keeps textures loaded through AsyncLoadTexture and a pool of AudioSources
 * added to this object. On destroy it unloads those textures, stops its coroutines and removes
 * every event listener owned by this object. It also wraps DataService lookups, EventService
 * listening and sending, and coroutine-based delayed calls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace DorroNo
{
    public abstract class XBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Kept so OnDestroy can unload each loaded texture with Resources.UnloadAsset.
        /// </summary>
        private List<Texture2D> m_textures = new List<Texture2D>();
        private List<AudioSource> m_audioSources = new List<AudioSource>();

        protected LogWriter Lw { get; private set; }

        private Transform m_cachedTransform;
        /// <summary>
        /// This object's transform, looked up once.
        /// </summary>
        protected Transform cachedTransform
        {
            get
            {
                if (m_cachedTransform == null)
                {
                    m_cachedTransform = transform;
                }
                return m_cachedTransform;
            }
        }

        protected void AsyncLoadTexture(string name, UnityAction<Texture2D> completeListener)
        {
            // The name gets a .png suffix, and PathEx.Lookup turns it into the path passed to
            // Resources.LoadAsync.
            StartCoroutine(InternalAsyncLoadAsset<Texture2D>(name + ".png", (texture) =>
            {
                // 메모리에서 유지함
                m_textures.Add(texture);
                completeListener(texture);
            }));
        }

        protected void Awake()
        {
            // Lw is created before OnInit runs, so subclasses can use it from OnInit.
            Lw = new LogWriter(GetType().Name);
            OnInit();
        }

        protected T FindComponentWithTag<T>(string tag) where T : Component
        {
            GameObject obj = GameObject.FindGameObjectWithTag(tag);
            if (obj)
            {
                T cmp = obj.GetComponent<T>();
                if (cmp)
                {
                    return cmp;
                }
                else
                {
                    Log.Warning("{0} - Component '{1}' not found.", obj.name, typeof(T).Name);
                }
            }
            Log.Warning("GameObject not found. (Tag:{0})", tag);
            return null;
        }

        protected T FindData<T>(string key) where T : class
        {
            // A null or empty key returns null without asking the service; the int overload has no
            // such check.
            if (string.IsNullOrEmpty(key))
            {
                return null;
            }

            var dataService = XGameApp.FindService<DataService>();
            return dataService.Find<T>(key);
        }

        protected T FindData<T>(int key) where T : class
        {
            var dataService = XGameApp.FindService<DataService>();
            return dataService.Find<T>(key);
        }

        protected T FindFirstData<T>(System.Func<T, bool> pred) where T : class
        {
            var dataService = XGameApp.FindService<DataService>();
            return dataService.FindFirst(pred);
        }

        /// <summary>
        /// OnRelease runs first, while coroutines and event listeners are still in place.
        /// Coroutines are stopped and this object's listeners removed only afterwards. Loaded
        /// textures are then unloaded from last to first.
        /// </summary>
        protected void OnDestroy()
        {
            OnRelease();

            StopAllCoroutines();
            RemoveEventListeners();

            m_audioSources.Clear();

            for (int i = m_textures.Count - 1; i >= 0; --i)
            {
                Resources.UnloadAsset(m_textures[i]);
            }
        }

        protected virtual void OnInit()
        {
        }

        protected virtual void OnRelease()
        {
        }

        protected Coroutine PerformNextFrame(UnityAction listener)
        {
            return StartCoroutine(InternalPerformNextFrame(listener));
        }


        /// <summary>
        /// With iteration n, the listener runs n times, each after another wait of time seconds.
        /// For example, time 0.5 with iteration 3 calls it at about 0.5, 1.0 and 1.5 seconds. An
        /// iteration of 0 or less never calls it.
        /// </summary>
        protected Coroutine PerformWithDelay(float time, UnityAction listener, int iteration = 1)
        {
            return StartCoroutine(InternalPerformWithDelay(time, listener, iteration));
        }

        IEnumerator InternalAsyncLoadAsset<T>(string nameWithExtension, UnityAction<T> completeListener) where T : Object
        {
            var filePath = PathEx.Lookup(nameWithExtension);
            var req = Resources.LoadAsync<T>(filePath);
            while (!req.isDone)
            {
                yield return null;
            }

            completeListener((T)req.asset);
        }

        IEnumerator InternalPerformNextFrame(UnityAction listener)
        {
            // The listener runs when WaitForEndOfFrame resumes, after the frame has been rendered.
            yield return new WaitForEndOfFrame();
            listener();
        }

        IEnumerator InternalPerformWithDelay(float time, UnityAction listener, int iteration = 1)
        {
            for (int i = iteration; i > 0; --i)
            {
                yield return new WaitForSeconds(time);
                listener();
            }
        }

        // Event ids that subclasses use by these names; each is the id of the same event in the
        // game's event tables.
        protected const int ET_STAMINA_CHANGED = (int)EventIDs.HERO_STAMINA_CHANGED;
        protected const int ET_AUTO_DRILL_STARTED = EventID.UseCandy;
        protected const int ET_AUTO_DRILL_CANCELLED = EventID.StopCandy;
        protected const int ET_FEVER_TIME_START = (int)CommonEvents.FeverBegan;
        protected const int ET_FEVER_TIME_END = (int)CommonEvents.FeverEnded;
        protected const int ET_DIALOG_OPENED = EventID.MenuOpened;
        protected const int ET_DIALOG_CLOSED = EventID.MenuClosed;
        protected const int ET_EQUIP_DRILL_CHANGED = (int)EventIDs.DRILL_TID_CHANGED;
        protected const int ET_ACTIVE_PET_CHANGED = (int)EventIDs.PLAYER_ACTIVE_PET_CHANGED;
        protected const int ET_GAMERULE_CHANGING = GameEvent.GAME_STAGE_BEFORE_CHANGED;
        protected const int ET_GAMERULE_CHANGED = GameEvent.GAME_STAGE_AFTER_CHANGED;
        protected const int ET_SPECIALUNIT_EXCHANGED = (int)EventIDs.UNIT_EXCHANGED;
        protected const int ET_SPECIALUNIT_UPDATESTATE = (int)EventIDs.UNIT_STATE_CHANGED;
        protected const int ET_STAGE_SPECIAL_TOUCH = EventID.TutorialOpenMissionPopup;
        protected const int ET_EVENTSTAGE_ENTER = GameEventID.ENTER_EVENT_STAGE;
        protected const int ET_EVENTSTAGE_EXIT = GameEventID.EXIT_EVENT_STAGE;

        protected void AddEventListener(int eventID, UnityAction<object, GameEventArgs> listener)
        {
            // Each listener is registered with this object as its owner, which is how
            // RemoveEventListener and RemoveEventListeners find it later.
            var eventListener = new EventListener(this, eventID, listener);
            ServiceBase<EventService>.Instance.AddListener(eventListener);
        }

        protected void RemoveEventListener(int eventID)
        {
            ServiceBase<EventService>.Instance.RemoveListener(this, eventID);
        }

        protected void SendEvent(int eventID)
        {
            ServiceBase<EventService>.Instance.SendEvent(this, eventID);
        }

        protected void SendEvent(int eventID, GameEventArgs args)
        {
            ServiceBase<EventService>.Instance.SendEvent(this, eventID, args);
        }

        protected void SendEvent(float delay, int eventID, GameEventArgs args)
        {
            ServiceBase<EventService>.Instance.SendEvent(this, delay, eventID, args);
        }

        protected void RemoveEventListeners()
        {
            ServiceBase<EventService>.Instance.RemoveListener(this);
        }

        /// <summary>
        /// Returns the first pooled source whose clip field is null. If there is none, it adds a
        /// new AudioSource to this GameObject. The pool never shrinks, and every addition past 16
        /// sources logs a warning.
        /// </summary>
        AudioSource GetPlayableAudioSource()
        {
            for (int i = 0; i < m_audioSources.Count; i++)
            {
                if (m_audioSources[i].clip == null)
                {
                    return m_audioSources[i];
                }
            }

            var newSource = gameObject.AddComponent<AudioSource>();
            m_audioSources.Add(newSource);

            if (m_audioSources.Count > 16)
            {
                Log.Warning("[{0}] Too many audio source.", gameObject.name);
            }
            return newSource;
        }

        IEnumerator CoPlaySound(AudioSource audioSource, AudioClip clip, float volume, float pitch)
        {
            audioSource.pitch = pitch;
            audioSource.PlayOneShot(clip, volume);

            // WaitForSeconds uses scaled time, so with Time.timeScale at zero the wait does not
            // end and the clip field is not cleared.
            yield return new WaitForSeconds(clip.length);

            audioSource.clip = null;
        }

        public void PlaySound(AudioClip clip, float volume = 1.0f, float pitch = 1.0f)
        {
            // A null clip only logs a warning; no source is taken or added.
            if (clip == null)
            {
                Log.Warning("[{0}] AudioClip is null.", gameObject.name);
                return;
            }

            var audioSource = GetPlayableAudioSource();
            StartCoroutine(CoPlaySound(audioSource, clip, volume, pitch));
        }
    }
}
