/*
 * Keeps player statistics and checks quest completion. Most listened events update one statistic
 * and then call ClearQuest for the matching QuestKind. ClearQuest compares GetQuestValue against
 * the Params of the quest's current level, then marks the quest clear and shows a notice. Start
 * raises the quest notice when needed and starts a per-second play-time counter, which OnRelease
 * stops.
 */
using System.Collections;
using System.Collections.Generic;
using DataModel;
using Localize;
using UnityEngine;
using DorroNo;
using DorroNo.SimpleIO;

public class QuestManager : XBehaviour
{
    /// <summary>
    /// Holds the play-time counter so that OnRelease can stop it.
    /// </summary>
    private Coroutine m_coroutine = null;

    /// <summary>
    /// 초기화.
    /// </summary>
    protected override void OnInit()
    {
        // 리스너 등록.
        AddEventListener(EventConst.CheckClearQuest, HandleCheckClearQuest);
        AddEventListener(EventConst.CurrentDepthChanged, HandleCurrentDepthChanged);
        AddEventListener(EventConst.CargoChanged, HandleCargoChanged);
        AddEventListener(EventConst.GameMoneyGeted, HandleGameMoneyGeted);
        AddEventListener(EventConst.DrillChanged, HandleDrillChanged);
        AddEventListener(EventConst.PuzzleCountChanged, HandlePuzzleCountChanged);
        AddEventListener(EventConst.HeroLevelChanged, HandleHeroLevelChanged);
        AddEventListener(EventConst.OreAdded, HandleOreAdded);
        AddEventListener(EventConst.GainRelic, HandleGainRelic);
        AddEventListener(EventConst.PlayTimeHour, HandlePlayTimeHour);
        AddEventListener(EventConst.UsePotionFeverPower, HandleUseFeverPotion);
    }

    protected void Start()
    {
        // A pending notice flag is used up here: it is disabled and the notice is shown once.
        // Otherwise the notice is shown if any relic of the current stage is owned.
        if(GameApp.User.IsNoticeEnabled(NoticeItem.ClearQuestOrGatherRelic))
        {
            GameApp.User.DisableNotice(NoticeItem.ClearQuestOrGatherRelic);
            SendEvent(EventConst.QuestNoticeVisible);
        }
        else
        {
            if(IsOwnedRelic())
            {
                Lw.Debug("퀘스트 페이지 Notice 켜기 - 유물이 있음");
                SendEvent(EventConst.QuestNoticeVisible);
            }
        }
        

        // 경과시간 찾기
        m_coroutine = StartCoroutine(CoElapsedTime());
    }

    protected override void OnRelease()
    {
        base.OnRelease();

        if (m_coroutine != null)
        {
            StopCoroutine(m_coroutine);
        }
    }

    // 1초 마다 통합시간 변수를 더한다.
    IEnumerator CoElapsedTime()
    {
        // Waits with WaitForSeconds(1), which follows Unity's scaled time, so the count slows or
        // stops with timeScale.
        while(true)
        {
            yield return new WaitForSeconds(1);
            GameApp.User.Statistics.TotalPlaytimeSec += 1;
        }
    }

    private bool IsOwnedRelic()
    {
        StageData stage = FindData<StageData>(GameApp.User.CurrentStageTID);
        // Scans the inclusive range from MinRelicTID to MaxRelicTID, skips missing records and
        // returns at the first owned relic.
        for(int i=stage.MinRelicTID; i<stage.MaxRelicTID+1; i++)
        {
            PlayerRelic pr = GameApp.User.FindPlayerRelic(i);
            if(pr == null)
            {
                continue;
            }
            if(pr.IsOwned)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 퀘스트 클리어 체크.
    /// </summary>
    /// <param name="kind">퀘스트 종류.</param>
    private void ClearQuest(QuestKind kind)
    {
        PlayerQuest playerQuest = GameApp.User.FindPlayerQuest((int)kind);

        if(playerQuest == null)
        {
            return;
        }

        // Once a quest is marked clear, later events return here, so the notice and event are not
        // repeated while isClear stays set.
        if(playerQuest.isClear)
        {
            return;
        }

        // 해당 레벨의 퀘스트 클리어 파라미터 값 가져오기.
        int questLevelTID = TypeID.MakeQuestLevelTID(playerQuest.TID, playerQuest.Level);
        QuestLevelData questLevelData = FindData<QuestLevelData>(questLevelTID);
        if (questLevelData != null)
        {
            long value = GetQuestValue(kind);    // 현재 퀘스트 값.

            // The quest clears when the value reaches Params. For example, with Params 100, a
            // value of 100 clears and 99 does not.
            if (value < questLevelData.Params)
            {
                return;
            }

            // 퀘스트 클리어 설정.
            playerQuest.isClear = true;

            // 퀘스트 클리어 알림.
            CompletionNotice.Show(playerQuest.TID, playerQuest.Level, 5.0f);
            SendEvent(EventConst.QuestNoticeVisible);

            QuestData questData = FindData<QuestData>(playerQuest.TID);
            // The log line fills the localized quest name with the level's Params.
            Lw.Debug("퀘스트 완료, {0} : {1}", $"{string.Format(Localization.Get(questData.NameKey, true), questLevelData.Params)}", value);
        }
    }

    /// <summary>
    /// 퀘스트 종류에 따라 해당 항목의 값을 반환한다.
    /// </summary>
    /// <param name="kind">퀘스트 종류.</param>
    /// <returns></returns>
    private long GetQuestValue(QuestKind kind)
    {
        switch (kind)
        {
            case QuestKind.REACHING_METER_DEPTH:
                // This total is rebuilt by HandleCurrentDepthChanged before each check.
                return (long)GameApp.User.Statistics.TotallDepth;

            case QuestKind.UPGRADE_CARGO:
                // Uses the last two decimal digits of the cargo TID; for example, 10203 gives 3.
                return GameApp.User.Cargo.UsedCargoTID % 100;

            case QuestKind.GATHERING_ORES:
                return GameApp.User.Statistics.TotalOreCount;

            case QuestKind.GATHERING_MONEY:
                return GameApp.User.Statistics.TotalGameMoney;

            case QuestKind.LEVEL_UP_DRILL:
                return GameApp.User.Drill.Level;

            case QuestKind.GATHERING_PUZZLE:
                return GameApp.User.Statistics.TotalPuzzleCount;

            case QuestKind.LEVEL_UP_HERO:
                return GameApp.User.Hero.Level;

            case QuestKind.GATHERING_NEW_RELIC:
                return GameApp.User.Statistics.TotalRelic;

            case QuestKind.PLAY_TIME:
                return GameApp.User.Statistics.TotalPlayTimeHour;

            case QuestKind.USE_FEVER_POTION:
                return GameApp.User.Statistics.TotalUsePotion;

            // Unlisted kinds return 0, so they clear only when Params is 0 or less.
            default:
                return 0;
        }
    }


    /// <summary>
    /// 퀘스트 클리어 체크 요청 핸들러.
    /// </summary>
    /// <param name="sender">보낸이.</param>
    /// <param name="e">퀘스트 TID.</param>
    private void HandleCheckClearQuest(object sender, GameEventArgs e)
    {
        // The QuestTID value is cast straight to QuestKind, so senders must pass the kind's
        // integer value.
        QuestKind kind = (QuestKind)e.GetValue<int>("QuestTID");

        ClearQuest(kind);
    }

    /// <summary>
    /// 현재 까지의 깊이가 변경 되었을때 받는 핸들러.
    /// </summary>
    /// <param name="sender">보낸이.</param>
    /// <param name="e">적용된 깊이 값.</param>
    private void HandleCurrentDepthChanged(object sender, GameEventArgs e)
    {
        // Sums CurrentDepth over the stage records from 400001 through the current stage TID
        // inclusive and overwrites the total each time instead of accumulating it. For example,
        // depths 120 and 30 with the current stage at 400002 give 150.
        int endIndex = GameApp.User.CurrentStageTID;
        float totalDepth = 0;

        for(int i=400001; i<endIndex+1; i++)
        {
            PlayerStage ps = GameApp.User.FindPlayerStage(i);
            if(ps != null)
            {
                totalDepth += ps.CurrentDepth;
            }
        }

        GameApp.User.Statistics.TotallDepth = totalDepth;
        ClearQuest(QuestKind.REACHING_METER_DEPTH);
    }

    /// <summary>
    /// 화물창이 변경 되었을때 받는 핸들러.
    /// </summary>
    /// <param name="sender">보낸이.</param>
    /// <param name="e">null.</param>
    private void HandleCargoChanged(object sender, GameEventArgs e)
    {
        // The cargo, drill, hero and play-time handlers update no statistic here; GetQuestValue
        // reads those values straight from user state.
        ClearQuest(QuestKind.UPGRADE_CARGO);
    }

    /// <summary>
    /// 광석이 추가가 되었을때.
    /// </summary>
    private void HandleOreAdded(object sender, GameEventArgs e)
    {
        int count = e.GetValue<int>("Count");
        // Unlike depth, the ore total accumulates each event's Count.
        GameApp.User.Statistics.TotalOreCount += count;
        ClearQuest(QuestKind.GATHERING_ORES);
    }

    /// <summary>
    /// 채굴로 얻은 게임머니가 추가가 되었을때.
    /// </summary>
    /// <param name="sender">보낸이.</param>
    /// <param name="e"></param>
    private void HandleGameMoneyGeted(object sender, GameEventArgs e)
    {
        long value = e.GetValue<long>("Value");
        GameApp.User.Statistics.TotalGameMoney += value;
        ClearQuest(QuestKind.GATHERING_MONEY);
    }

    /// <summary>
    /// 드릴이 변경 되었을때 받는 핸들러.
    /// </summary>
    /// <param name="sender">보낸이.</param>
    /// <param name="e">null.</param>
    private void HandleDrillChanged(object sender, GameEventArgs e)
    {
        ClearQuest(QuestKind.LEVEL_UP_DRILL);
    }

    /// <summary>
    /// 획득한 퍼즐 개수가 변경 되었을때 받는 핸들러
    /// </summary>
    /// <param name="sender">보낸이.</param>
    /// <param name="e">null.</param>
    private void HandlePuzzleCountChanged(object sender, GameEventArgs e)
    {
        int ownCount = 0;
        // Each stage TID before the current one counts 9 pieces, and the current stage adds its
        // owned pieces. For example, a current stage of 400003 with 4 pieces gives 9 + 9 + 4 = 22.
        for(int i=400001; i<GameApp.User.CurrentStageTID; i++)
        {
            ownCount += 9;
        }
        PlayerStage ps = GameApp.User.GetCurrentPlayerStage();
        ownCount += ps.OwningPuzzlePieces.Length;
        GameApp.User.Statistics.TotalPuzzleCount = ownCount;

        ClearQuest(QuestKind.GATHERING_PUZZLE);
    }

    /// <summary>
    /// 탐험레벨이 변경 되었을때 받는 핸들러.
    /// </summary>
    /// <param name="sender">보낸이.</param>
    /// <param name="e">null.</param>
    private void HandleHeroLevelChanged(object sender, GameEventArgs e)
    {
        ClearQuest(QuestKind.LEVEL_UP_HERO);
    }

    /// <summary>
    /// 유물 획득.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void HandleGainRelic(object sender, GameEventArgs e)
    {
        // Each GainRelic event counts as one new relic.
        GameApp.User.Statistics.TotalRelic += 1;
        ClearQuest(QuestKind.GATHERING_NEW_RELIC);
    }

    /// <summary>
    /// 플레이 타임이 계산 되었을때 받는 핸들러.
    /// </summary>
    /// <param name="sender">보낸이.</param>
    /// <param name="e">null.</param>
    private void HandlePlayTimeHour(object sender, GameEventArgs e)
    {
        ClearQuest(QuestKind.PLAY_TIME);
    }

    private void HandleUseFeverPotion(object sender, GameEventArgs e)
    {
        // Each fever-potion event adds one use before the check.
        GameApp.User.Statistics.TotalUsePotion += 1;
        ClearQuest(QuestKind.USE_FEVER_POTION);
    }
}
