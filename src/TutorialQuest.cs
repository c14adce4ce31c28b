using System;
using UnityEngine;
using DorroNo;
using DataModel;
using UnityEngine.Events;

/// <summary>
/// 튜토리얼 텍스트 상자
/// </summary>
public class TutorialQuest : XBehaviour
{
    /// <summary>
    /// 설명 텍스트.
    /// </summary>
    public UILabel LabelDesc;
    /// <summary>
    /// 보상 텍스트.
    /// </summary>
    public UILabel LabelReward;
    /// <summary>
    /// Slide 시킬 둘레 트윈.
    /// </summary>
    public TweenPosition tween;

    /// <summary>
    /// Tween 시작 위치. x.
    /// </summary>
    private const float kTweenStartX = -544f;
    /// <summary>
    /// Tween 끝 위치. x.
    /// </summary>
    private const float kTweenEndX = -117f;
    /// <summary>
    /// Tween 위치. y.
    /// </summary>
    private const float kTweenY = -109f;

    /// <summary>
    /// 결과.
    /// </summary>
    private int m_resultLectureTID;
    /// <summary>
    /// 열려 있는지 여부.
    /// </summary>
    private bool m_isOpened;
    /// <summary>
    /// 설명 문자열 key
    /// </summary>
    private string m_descKey;
    /// <summary>
    /// 현재 값.
    /// </summary>
    private int m_current;
    /// <summary>
    /// 최대 값.
    /// </summary>
    private int m_max;

    /// <summary>
    /// 다이얼로그가 닫혔을 때 실행할 Action.
    /// </summary>
    private UnityAction<int> m_onClosed;

    //============================================================
    // Method
    //============================================================

    protected override void OnInit()
    {
        m_isOpened = false;

        // The handler ignores its event arguments and redraws from the stored m_current and m_max.
        // SetProgressRate has to run first to fill them.
        AddEventListener(EventID.TutorialQuestUpdateRate, (object s, GameEventArgs e) => {
            LabelDesc.text = string.Concat(Localization.Get(m_descKey, true), "\n(", m_current, "/", m_max, ")");
        });
    }

    /// <summary>
    /// 강의 데이터 설정
    /// </summary>
    public void SetDataSource(int lectureTID, UnityAction<int> onClosed)
    {
        // DB로 무슨 텍스트, 다이렉션에 따른 위치, 이미지 테이블
        TutorialLectureData lectureData = FindData<TutorialLectureData>(lectureTID);
        if (lectureData != null)
        {
            // 맞는 텍스트. XXX_1_Desc
            int descKeyId = (int)lectureData.DescKeys[0];
            // Only the first description key is used, as "<id>_Desc".
            m_descKey = descKeyId + "_Desc";

            // 보상 수량 표기
            int rewardCount = 0;
            // With no RewardCount data, the reward shows as 0.
            if (lectureData.RewardCount != null)
            {
                rewardCount = (int)lectureData.RewardCount[0];
            }

            // 데이터 채우기
            var desc = Localization.Get(m_descKey, true);
            LabelDesc.text = desc;
            LabelReward.text = rewardCount.ToPriceString();

            // 절문 업적 등인 경우
            if (lectureData.QuestType == "Gold")
            {
                // 가진 골드 정보
                int current = int.Parse(GameApp.User.GameMoney.ToString());

                // 진행률 수정
                SetProgressRate(current, lectureData.QuestTargetCount);
            }
            else // 게임 플레이에 대한 업적
            {
                // 진행 정보
                int current = GameApp.User.Statistics.GetStatistic(lectureData.QuestType);

                // 진행률 수정
                SetProgressRate(current, lectureData.QuestTargetCount);
            }
        }

        // Set even when no lecture data is found. In that case m_descKey stays unset.
        m_onClosed = onClosed;
    }

    /// <summary>
    /// 진행 단계 업데이트.
    /// </summary>
    public void SetProgressRate(int current, int max)
    {
        // 데이터 기억
        m_current = current;
        m_max = max;
        
        // 여긴 그냥 안전하게 수정
        LabelDesc.text = Localization.Get(m_descKey, true) + "\n(" + m_current + "/" + m_max + ")";
    }

    /// <summary>
    /// 튜토리얼 열기
    /// </summary>
    public void Open()
    {
        // Open only marks the quest as opened. Close does nothing unless Open ran first.
        m_isOpened = true;
    }

    /// <summary>
    /// 튜토리얼 닫기
    /// </summary>
    public void Close()
    {
        if (m_isOpened == false)
        {
            return;
        }
        m_isOpened = false;
        
        // Slide 시켜 가면서 사라짐.
        tween.from = new Vector3(kTweenEndX, kTweenY);
        // The slide runs in reverse, from x -117 back to x -544 at y -109.
        tween.to = new Vector3(kTweenStartX, kTweenY);
        tween.ResetToBeginning();
        tween.enabled = true;
        
        // Slide 끝나고 알려주기
        tween.SetOnFinished(() =>
        {
            if (m_onClosed != null)
            {
                // The callback runs once the slide has finished, then the object is destroyed.
                m_onClosed(m_resultLectureTID);
            }
            
            Destroy(gameObject);
        });
    }
}
