/*
 * Keeps one persistent notice popup and shows text in it with a fade-in, followed by a delayed
 * fade-out that hides it. The view lives in a static field, created in Initialize or lazily by
 * Show. It is parented under the current UIRoot while shown and detached back to the scene root on
 * each active-scene change, so it survives scene loads.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using DorroNo;

/// <summary>
/// 노티스 관리자.
/// </summary>
public class NoticeManager : DorroNo.ServiceBase<NoticeManager>
{
    /// <summary>
    /// 노티스 화면.
    /// </summary>
    private static GameObject m_view;

    #region MonoBehaviour methods

    /// <summary>
    /// 초기화.
    /// </summary>
    public override void Initialize()
    {
        m_view = DorroNo.ResourceManager.Instantiate("VP_NoticePopup", null);
        Object.DontDestroyOnLoad(m_view);
        m_view.SetActive(false);

        SceneManager.activeSceneChanged += OnActiveSceneChanged;
    }

    /// <summary>
    /// 뷰 해제.
    /// </summary>
    public override void Release()
    {
    }

    /// <summary>
    /// 프레임 갱신.
    /// </summary>
    public override void Update()
    {
    }

    /// <summary>
    /// 액티브 씬 변경 이벤트 리스너.
    /// </summary>
    /// <param name="prev"></param>
    /// <param name="current"></param>
    private void OnActiveSceneChanged(Scene prev, Scene current)
    {
        if (m_view == null)
            return;
        // Show parents the view under the scene's UIRoot, and DontDestroyOnLoad only affects root
        // objects. The view is therefore moved back to the root and marked again.
        m_view.transform.SetParent(null);
        UnityEngine.Object.DontDestroyOnLoad(m_view);
    }
    #endregion MonoBehaviour methods

    #region public methods
    public static void Show(string text)
    {
        // Recreates the view if Initialize has not run or the object was destroyed.
        if (m_view == null)
        {
            m_view = DorroNo.ResourceManager.Instantiate("VP_NoticePopup", null);
            UnityEngine.Object.DontDestroyOnLoad(m_view);
            m_view.SetActive(false);
        }
        var root = GameObject.FindObjectOfType<UIRoot>();
        m_view.transform.SetParent(root.transform);
        m_view.transform.localScale = Vector3.one;

        var label = m_view.FindChildComponent<UILabel>("Text");
        var panel = m_view.GetComponent<UIPanel>();
        label.text = text;

        // 기존 액션 취소
        if (m_view.activeSelf)
        {
            // A repeated call while the notice is visible cancels its tweens, fades back to full
            // opacity and schedules a fresh delayed fade-out. This keeps the earlier fade-out from
            // hiding the new text early.
            panel.TweenCancel();
            panel.FadeTo(new TweenArg<float>(1f, null, 0, 0.2f, DG.Tweening.Ease.OutQuad));
            panel.FadeTo(new TweenArg<float>(0f, 1f, 3.0f, 0.5f, DG.Tweening.Ease.OutQuad, 1, ()=> {
                m_view.SetActive(false);
            }));
        }
        else
        {
            // A hidden view is activated and faded in from transparent before the same delayed
            // fade-out. That fade-out's callback deactivates the view, so the next call takes this
            // branch again.
            m_view.SetActive(true);
            panel.FadeTo(new TweenArg<float>(1f, 0f, 0.0f, 0.5f, DG.Tweening.Ease.OutQuad));
            panel.FadeTo(new TweenArg<float>(0f, 1f, 3.0f, 0.5f, DG.Tweening.Ease.OutQuad, 1, () => {
                m_view.SetActive(false);
            }));
        }
    }

    #endregion public methods
}
