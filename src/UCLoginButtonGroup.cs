using UnityEngine;
using System.Collections.Generic;

using DorroNo;

using DG.Tweening;
using Sirenix.OdinInspector;

/// <summary>
/// 로그인 버튼 그룹 컨트롤 클래스
/// </summary>
[ExecuteInEditMode]
public class UCLoginButtonGroup : MonoBehaviour
{
    /// <summary>
    /// 플랫폼별 버튼 표시 설정
    /// </summary>
    [System.Serializable]
    public class PlatformButton
    {
        /// <summary>
        /// android 플랫폼에 대한 버튼 표시 설정
        /// </summary>
        [HorizontalGroup(50, 0, 0, 0)]
        [LabelWidth(32)]
        public bool aOS;
        /// <summary>
        /// iOS 플랫폼에 대한 버튼 표시 설정
        /// </summary>
        [HorizontalGroup(50, 0, 0, 0)]
        [LabelWidth(32)]
        public bool iOS;
        /// <summary>
        /// 버튼에 대한 게임 오브젝트
        /// </summary>
        [HideLabel]
        [HorizontalGroup(0, 0, 0, 0)]
        public GameObject buttonObject;
    }
    /// <summary>
    /// 창의 투명도
    /// </summary>
    public UIPanel panel;
    /// <summary>
    /// 로그인 버튼들에 대한 UIGrid
    /// </summary>
    public UIGrid grid;
    /// <summary>
    /// 게스트 버튼에 대한 게임 오브젝트
    /// </summary>
    public GameObject buttonGuest;

    /// <summary>
    /// Set by Show and cleared by Hide, so cancel only hides a shown group.
    /// </summary>
    bool isShow;

    /// <summary>
    /// 플랫폼 목록
    /// </summary>
    public List<PlatformButton> buttonPlatform = new List<PlatformButton>();

    protected void OnEnable()
    {
        // Runs in edit mode too because of ExecuteInEditMode, so the panel can be filled in the
        // editor.
        if (panel == null)
            panel = GetComponent<UIPanel>();

        // playmode 상태에서만
        if (!Application.isPlaying)
            return;
    }

    /// <summary>
    /// 버튼 상태 갱신
    /// </summary>
    /// <param name="guestEnabled">게스트 버튼 사용여부</param>
    public void UpdateButtonState(bool guestEnabled)
    {
        buttonGuest.SetActive(guestEnabled);

        // Every non-Android platform, the editor included, uses the iOS flags.
        if (Application.platform == RuntimePlatform.Android)
        {
            foreach (PlatformButton platform in buttonPlatform)
            {
                platform.buttonObject.SetActive(platform.aOS);
            }
        }
        else
        {
            foreach (PlatformButton platform in buttonPlatform)
            {
                platform.buttonObject.SetActive(platform.iOS);
            }
        }

        // Active children changed, so the grid must lay them out again.
        grid.Reposition();
    }

    /// <summary>
    /// 버튼 그룹 보여주기
    /// </summary>
    /// <param name="guestWith">게스트 버튼 사용 여부</param>
    public void Show(bool guestWith)
    {
        gameObject.SetActive(true);
        UpdateButtonState(guestWith);

        isShow = true;

        // Alpha is zeroed before fading so the group always fades in from hidden.
        if (panel != null)
        {
            panel.alpha = 0;
            panel.FadeIn(0.5f);
        }
    }

    /// <summary>
    /// 버튼 그룹 숨기기
    /// </summary>
    void Hide()
    {
        isShow = false;

        // With no panel only the flag is cleared and the object stays active.
        if (panel != null)
        {
            panel.FadeOut(0.5f).OnComplete(() =>
            {
                gameObject.SetActive(false);
            });
        }
    }

    /// <summary>
    /// 취소 버튼 클릭 시 
    /// </summary>
    public void OnClickCancel()
    {
        if (isShow)
            Hide();
    }
}
