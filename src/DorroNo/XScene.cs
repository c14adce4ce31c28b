/*
 * Abstract base for scenes. OnInit loads the shared UI prefabs and then calls OnCreateScene, and
 * Start calls OnEnterScene. Touch taps reach OnTap only while subscribed: the subscription follows
 * enable and disable and is dropped on ChangeScene and on release. Escape opens an exit dialog or
 * forwards the key to the one already open. ChangeScene loads a loading scene additively and hands
 * the switch to a scene loader while input is blocked. PlayMusic fades the current clip out and
 * the new one in on the required AudioSource.
 */
using Facebook.Unity;
using HedgehogTeam.EasyTouch;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace DorroNo
{
    /// <summary>
    /// Scene 
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    public abstract class XScene : XBehaviour
    {
        /// <summary>
        /// Assigned in OnInit. RequireComponent guarantees that the component exists.
        /// </summary>
        protected AudioSource m_audio;

        /// <summary>
        /// Guards subscribe and unsubscribe, so the handler is never added twice and never removed
        /// when it was not added.
        /// </summary>
        bool m_isSubscribeTouchEvent;
        Coroutine m_musicCorutine;
        /// <summary>
        /// Holds the open exit dialog. While it is non-null, Escape is forwarded to it instead of
        /// opening another.
        /// </summary>
        DlgExitGame m_dlgExitGame;

        protected abstract void OnCreateScene();
        protected abstract void OnEnterScene();
        protected abstract void OnExitScene();
        protected abstract void OnDestroyScene();
        protected virtual void OnTap(Gesture gesture) { }

        /// <summary>
        /// Sealed, so subclasses hook in through OnCreateScene. The four prefabs are loaded before
        /// OnCreateScene runs.
        /// </summary>
        protected sealed override void OnInit()
        {
            m_audio = GetComponent<AudioSource>();

            ResourceManager.LoadPrefab("EzPanel");
            ResourceManager.LoadPrefab("EzOverlay");
            ResourceManager.LoadPrefab("EzInputBlock");
            ResourceManager.LoadPrefab("FadePanel");

            OnCreateScene();
            Lw.Debug("OnCreateScene, {0}", name);
        }

        protected void Start()
        {
            OnEnterScene();
            Lw.Debug("OnEnterScene, {0}", name);
        }

        protected virtual void Update()
        {
            // Escape does nothing while any modal is open or while a FadeSceneLoader exists during
            // a transition.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (EzUI.HasAnyModal)
                    return;

                // 씬 전환중이라면 escape키 막기
                if (FindObjectOfType<FadeSceneLoader>() != null)
                    return;

                if (m_dlgExitGame == null)
                {
                    m_dlgExitGame = DlgExitGame.Show((dlg) =>
                    {
                        // The reference is cleared first, so a later Escape can open a fresh
                        // dialog. On OK the pause time is recorded and user data is saved before
                        // quitting.
                        m_dlgExitGame = null;
                        if (dlg.Result == EzDialog.DialogResult.OK)
                        {
                            UtcTimeTable.RecordTime("LastPausedTime");
                            GameApp.SaveUserData(false);
                            Application.Quit();
                        }
                    });
                }
                else
                {
                    // DontRequireReceiver keeps SendMessage from raising an error when the dialog
                    // has no OnKeyDownEscape handler.
                    m_dlgExitGame.SendMessage("OnKeyDownEscape", SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        protected void OnEnable()
        {
            SubscribeTouchEvent();
        }

        protected void OnDisable()
        {
            UnsubscribeTouchEvent();
        }

        /// <summary>
        /// Frame number of the last handled tap. -1 means none yet, so a second tap event in the
        /// same frame is ignored.
        /// </summary>
        int tapFrame = -1;
        void HandleSimpleTap(Gesture gesture)
        {
            // 루프가 씹히는 현상 방지
            if (tapFrame == Time.frameCount)
                return;

            tapFrame = Time.frameCount;
            OnTap(gesture);
        }

        void SubscribeTouchEvent()
        {
            if (!m_isSubscribeTouchEvent)
            {
                m_isSubscribeTouchEvent = true;
                EasyTouch.On_SimpleTap += HandleSimpleTap;
                Lw.Debug("SubscribeTouchEvent, {0}", name);
            }
        }

        void UnsubscribeTouchEvent()
        {
            if (m_isSubscribeTouchEvent)
            {
                m_isSubscribeTouchEvent = false;
                EasyTouch.On_SimpleTap -= HandleSimpleTap;
                Lw.Debug("UnsubscribeTouchEvent, {0}", name);
            }
        }

        void ExitScene()
        {
            UnsubscribeTouchEvent();
            OnExitScene();
            Lw.Debug("OnExitScene, {0}", name);
        }

        IEnumerator CoChangeSceneImpl(string targetSceneName, string loadingSceneName)
        {
            EzInputBlock.SetActive(true);
            string currentSceneName = SceneManager.GetActiveScene().name;

            // Loaded additively, so the current scene stays loaded while the loader runs.
            yield return SceneManager.LoadSceneAsync(loadingSceneName, LoadSceneMode.Additive);

            // 로딩씬을 임시로 Active상태로 만들어서 씬체인지 막는다
            Scene loadingScene = SceneManager.GetSceneByName(loadingSceneName);
            SceneManager.SetActiveScene(loadingScene);

            // ISceneLoader 인터페이스 구현체 검색
            ISceneLoader sceneLoader = FindObjectOfType<ISceneLoader>();
            // When no loader is found, the error is logged and input is still unblocked below, so
            // the current scene remains.
            if (!sceneLoader)
            {
                Log.Error("ISceneLoader를 구현한 오브젝트를 찾을 수 없습니다.");
            }
            else
            {
                yield return sceneLoader.Load(currentSceneName, targetSceneName);
            }

            EzInputBlock.SetActive(false);
        }

        /// <summary>
        /// Touch is dropped before the coroutine starts, so taps during the transition never reach
        /// OnTap.
        /// </summary>
        public void ChangeScene(string targetSceneName, string loadingSceneName)
        {
            UnsubscribeTouchEvent();
            StartCoroutine(CoChangeSceneImpl(targetSceneName, loadingSceneName));
        }

        protected sealed override void OnRelease()
        {
            // 씬에서 개별적으로 연결한 이벤트 해제
            UnsubscribeTouchEvent();
            OnDestroyScene();
            Lw.Debug("OnDestroyScene, {0}", name);
        }

        /// <summary>
        /// 음악 재생
        /// </summary>
        protected void PlayMusic(AudioClip clip, float fadeTime = 0.5f)
        {
            // The previous fade is stopped first, so two fades never change the volume at once.
            if (m_musicCorutine != null)
            {
                StopCoroutine(m_musicCorutine);
                m_musicCorutine = null;
            }

            m_musicCorutine = StartCoroutine(FadeAudio(clip, fadeTime));
        }

        /// <summary>
        /// 음악 페이드아웃
        /// </summary>
        IEnumerator FadeAudio(AudioClip clip, float fadeTime)
        {
            if (m_audio.clip != null)
            {
                // The fade-out runs only when a clip is already set. With fadeTime 0.5, the volume
                // drops by 2×deltaTime per frame, so it falls from 1 to 0 in about half a second.
                while (m_audio.volume > 0.0f)
                {
                    m_audio.volume -= Time.deltaTime / fadeTime;
                    yield return null;
                }
            }

            m_audio.Stop();
            m_audio.clip = clip;
            m_audio.volume = 0.0f;
            m_audio.Play();

            while (m_audio.volume < 1.0f)
            {
                m_audio.volume += Time.deltaTime / fadeTime;
                yield return null;
            }

            // The last step can pass 1, so the volume is set exactly after the loop.
            m_audio.volume = 1.0f;
        }
    }
}
