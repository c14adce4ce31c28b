using DataModel;
using System;
using UnityEngine;
using UnityEngine.Events;
using DorroNo;

/// <summary>
/// 게임 튜토리얼의 진행을 담당하는 클래스입니다.
/// DB 테이블 [PlayerTutorial]을 이용하여 페이즈와 대사(Lecture)를 보여줍니다.
/// 대사는 Text(특정한 행동을 하지않고 단순하게 넘기는 대사들), Quest(퀘스트 진행), Induce(행동 유도), Reward(보상)으로 나누어집니다.
/// </summary>
public class TutorialManager : XBehaviour
{
    public GameObject unitText = null;
    public GameObject quest = null;
    public GameObject menu = null;
    public GameObject useItem = null;
    public GameObject puzzleNext = null;
    public GameObject mission = null;
    public BoxCollider inputBlock = null;
    TutorialText tutoText = null;
    TutorialQuest tutoQuest = null;
    TutorialMenuItem tutoMenu = null;
    TutorialUseItem tutoItem = null;
    TutorialPuzzleNext tutoPuzzle = null;
    TutorialMission tutoMission = null;
    const int kTutorialSpecialUnit = 100002;
    const int kEpilogueLectureTID = 9100040;                            // 에필로그 대사 TID [번개 쌤, 도우미 임무 해금]

    /// <summary>
    /// 튜토리얼 행동유도 종류.
    /// 각 행동유도 종류에 따른 튜토리얼 오브젝트가 다르다.
    /// 행동 유도 종류는 TutorialLecture 테이블을 참조.
    /// </summary>
    enum TutorialInduceType
    {
        UpgradeCargo = 1,       // 창고 업그레이드
        SellAllOres = 2,        // 광석 모두 판매
        LevelUpDrill = 3,       // 도구 업그레이드
        Dynamite = 4,           // 다이너마이트 사용
        NextStage = 5,          // 다음 스테이지 산맥 돌파 퍼즐
        ExchangeUnit = 6,       // 도우미 교환
        AcceptMission = 7,      // 임무 수락/진행
        CompleteMission = 8,    // 임무 완료
    }

    /// <summary>
    /// 튜토리얼 항목 유형.
    /// 각 유형에 따른 [Lecture] 동작이 다르다.
    /// 항목 유형은 TutorialLecture 테이블을 참조.
    /// </summary>
    enum TutorialType
    {
        Text = 1,
        Quest = 2,
        Reward = 3,
        Induce = 4,
    }

    int m_oreCount = 0;
    int m_menuPageIndex = 0;
    bool m_isOpenedMenu = false;

    /// <summary>
    /// Registration depends on completion state at start-up. HandlePhaseTIDUpdated later swaps the
    /// full set for the epilogue listener if the tutorial becomes complete while running.
    /// </summary>
    protected override void OnInit()
    {
        if (IsCompletedTutorial())
        {
            inputBlock.enabled = false;

            // The tutorial counts as complete here, so any saved position at or below phase
            // 9000011 (the gas-layer phase that HandleBrickChanged jumps to) is moved to 9000012,
            // one past it. The same bump appears in PlayLecture and HandlePhaseTIDUpdated, and the
            // three must stay in step.
            if (GameApp.User.CurrentTutorialTID <= 9000011)
            {
                GameApp.User.CurrentTutorialTID = 9000012;
            }

            // Once the tutorial is complete, only the epilogue trigger is registered. None of the
            // phase, lecture, quest or brick handlers run.
            AddEventListener(EventID.StageDiggingComplete, HandleLastStageDiggingComplete);
        }
        else
        {
            AddEventListener(EventID.MenuOpened, (sender, e) =>
            {
                m_isOpenedMenu = true;
            });
            AddEventListener(EventID.MenuPageOpened, (sender, e) =>
            {
                m_isOpenedMenu = true;
            });
            AddEventListener(EventID.MenuClosed, (sender, e) =>
            {
                m_isOpenedMenu = false;
            });
            AddEventListener(EventID.MenuPageUpdated, (sender, e) =>
            {
                m_menuPageIndex = e.GetValue<int>("PageIndex");
            });
            AddEventListener(EventID.MenuPageChanged, (sender, e) =>
            {
                m_menuPageIndex = e.GetValue<int>("PageIndex");
            });
            AddEventListener(EventID.PlayerTutorialPhaseTIDUpdated, HandlePhaseTIDUpdated);
            AddEventListener(EventID.PlayerTutorialCurrentLectureUpdated, HandleLectureTIDUpdated);
            AddEventListener(EventID.PlayerTutorialCurrentPhaseCompleted, HandlePhaseCompleted);
            AddEventListener(EventID.CargoOreAdded, HandleCargoOreAdded);
            AddEventListener(EventID.StageCurrentDepthUpdated, HandleStageCurrentDepthUpdated);
            AddEventListener(EventID.GameMoneyUpdated, HandleGameMoneyUpdated);
            AddEventListener(EventID.PlayerStageDepthChanged, HandleBrickChanged);
            AddEventListener(EventID.HeroGroggyExited, HandleHeroGroggyExited);
            AddEventListener(EventID.StageDiggingComplete, HandleFirstStageDiggingComplete);

            // The ore quest starts from the player's lifetime ore total, not from zero.
            // HandleCargoOreAdded adds each new batch to it, so ores gathered before this session
            // already count toward QuestTargetCount.
            m_oreCount = GameApp.User.Statistics.TotalOreCount;
        }
    }

    protected void Start()
    {
        if (!IsCompletedTutorial())
        {
            // 필요한 경우 캐릭터가 지면에 내려옴. (첫 대사는 지면에 착지한 상태에서 시작)
            RestHero(true);

            // The first lecture waits one second so the hero, reset just above, has landed before
            // any text or guide appears.
            PerformWithDelay(1.0f, () => PlayLecture());
        }
    }

    void PlayLecture()
    {
        if (IsCompletedTutorial())
        {
            Lw.Warning("(PlayLecture) 튜토리얼을 이미 완료하였다.");

            InitializeTutorial();

            if (GameApp.User.CurrentTutorialTID <= 9000011)
            {
                GameApp.User.CurrentTutorialTID = 9000012;
            }

            return;
        }

        // 페이즈 이미 완료 확인
        PlayerTutorial phase = GameApp.User.GetCurrentPlayerTutorial();
        // A phase whose goal is already met (reward claimed, cargo upgraded, brick passed and so
        // on) is not replayed. Objects are cleared and MovePhase is asked to finish it.
        if (IsCompletedPhase(phase.TID))
        {
            Lw.Warning("(PlayLecture) 페이즈를 이미 완료하였다. PhaseTID : {0}", phase.TID);

            InitializeTutorial();
            // Passing 0 relies on the lookup finding no phase, so MovePhase falls back to the
            // current phase. A first call only marks it Complete and does not advance.
            MovePhase(0);

            return;
        }

        // 이미 열린 대화 닫기
        LectureCategory category = phase.GetLectureCategory();
        CloseDialog(category);

        // 대사 데이터
        TutorialLectureData dataModel = FindData<TutorialLectureData>(phase.LectureTID);

        Lw.Debug("(PlayLecture) Phase : {0}, Lecture : {1}, LectureType : {2}",
            phase.GetPhaseCategory(), phase.GetLectureCategory(), (TutorialType)dataModel.TutorialType);

        // Text and Induce lectures enable the input block so the player cannot dig while reading
        // or being guided. Quest and Reward leave input open.
        switch (dataModel.TutorialType)
        {
            case (int)TutorialType.Text:
                inputBlock.enabled = true;
                RestHero(true);
                OpenText();
                break;

            case (int)TutorialType.Quest:
                inputBlock.enabled = false;
                // A quest is played with the hero back at its start position (false), while text,
                // reward and induce keep it landed (true).
                RestHero(false);
                OpenQuest();
                break;

            case (int)TutorialType.Reward:
                inputBlock.enabled = false;
                RestHero(true);
                OpenReward();
                break;

            case (int)TutorialType.Induce:
                inputBlock.enabled = true;
                RestHero(true);
                OpenInduce();
                break;

            default:
                inputBlock.enabled = false;
                RestHero(false);
                break;
        };
    }

    // 다음 페이즈로 넘어간다.
    void MovePhase(int phaseTID = 0)
    {
        // An unknown phaseTID, including 0, means "the current phase". This is the only way the
        // default call works.
        PlayerTutorial phase = GameApp.User.FindPlayerTutorial(phaseTID);

        // phaseTID가 존재하지 않는 경우 = 페이즈 완료 처리를 한다
        if (phase == null)
        {
            phase = GameApp.User.GetCurrentPlayerTutorial();

            if (phase == null)
                return;
        }

        Lw.Debug("(MovePhase) TargetPhaseTID : {0}, CurrentPhaseTID : {1}", phaseTID, phase.TID);

        // 완료처리안된 페이즈인 경우 = 완료 처리를 한다
        if (!phase.Complete)
        {
            Lw.Debug("Phase 완료. phaseTID : {0}", phase.TID);
            phase.Complete = true;
        }
        // 완료된 페이즈인 경우 = 다음 페이즈로 넘어간다
        else
        {
            Lw.Debug("Phase 이동. phaseTID : {0}", phase.TID);
            // The move is relative to the current tutorial TID, not to the phaseTID passed in.
            // Phases are therefore expected to have consecutive TIDs.
            GameApp.User.CurrentTutorialTID += 1;
        }
    }

    // 특정한 TID가 주어지면 해당 대사로, 주어지지 않으면 다음 대사로 넘어간다.
    // 다음 대사가 없으면 다음phase로 넘어간다.
    void MoveLecture(int lecture = 0)
    {
        PlayerTutorial phase = GameApp.User.GetCurrentPlayerTutorial();
        if (phase == null)
        {
            return;
        }

        // 정해진 대사로 이동
        if (lecture != 0)
        {
            // 특별한 경우 따라가야함.
            if (phase.InPhase(lecture))
            {
                Lw.Debug("특정한 Lecture로 넘어간다. LectureTID : {0}->{1} ", phase.LectureTID, lecture);
                phase.SetLecture(lecture);
            }
            else
            {
                Lw.Warning("특정한 Lecture로 넘어가려는데 해당 Phase에 속하지 않는다. 다음 Phase로 넘겨버린다.");

                // 해당 특별한 대사의 페이즈로 넘어가려는데 해당 대사가 Phase에 속하지 않을때는 다음 페이즈로 넘어간다.
                // 예) 임무선택이 아직 진행되지 않았으나 임무 보상페이즈에서 강제로 임무 보상 대사를 호출하려 할 때
                // 이 예의 경우 임무보상 페이즈는 없기 때문에 그 다음 페이즈로 넘어간다.
                MovePhase(phase.TID + 1);
            }
        }
        // 다음 대사로 이동
        else
        {
            // 대사를 넘겨도 이 페이즈 과정이 모두 끝나지 않은 경우 (페이즈 완료하지 못함) = 다음 대사로 넘어간다.
            if (!phase.Complete)
            {
                Lw.Debug("다음 Lecture로 넘어간다. LectureTID : {0}->{1} ", phase.LectureTID, phase.LectureTID + 1);
                phase.NextLecture();
            }
            // 대사를 넘겨서 이 페이즈 과정이 모두 끝난 경우 = 다음 페이즈로 넘어간다.
            else
            {
                Lw.Debug("다음 Lerture로 넘어가려는데 Phase가 완료되었다. 다음 Phase로 넘어간다. LectureTID : {0}->{1} ", phase.TID, phase.TID + 1);
                MovePhase(0);
            }
        }
    }

    void RecordPhaseReward(int phaseTID)
    {
        // 해당 페이즈의 보상을 받았다는 것을 기록한다.
        string key = "TutorialPhaseReward" + phaseTID;
        PlayerPrefs.SetInt(key, 1);

        Lw.Debug("(페이즈 보상 기록) PhaseTID : {0}", phaseTID);
    }

    // 특정한 페이즈 보상 기록을 얻는다. 0 : 보상 받지 않음, 1 : 보상 받음
    int FindPhaseReward(int phaseTID)
    {
        string key = "TutorialPhaseReward" + phaseTID;
        // A missing key reads as 0, meaning the reward has not been received.
        int reward = PlayerPrefs.GetInt(key, 0);

        return reward;
    }

    // 튜토리얼 완료 여부. 
    // [대사가 마지막에 가까웠지만 실제 튜토리얼을 플레이하지 않은 경우] 또는 [튜토리얼을 플레이 중 구간이 더이상 진행되지 않는 경우]와 같이
    // 각 케이스에 따른 튜토리얼 완료 처리를 한다.
    bool IsCompletedTutorial()
    {
        // Three independent ways count as done. The tutorial is cleared, the reward for phase
        // 9000011 was claimed, or stage 400002 has been retried and its current brick index is 9
        // or more. The last case covers players who got past the tutorial content without
        // finishing the lectures.
        if (GameApp.User.IsClearTutorial())
        {
            Lw.Warning("(튜토리얼 완료 확인) 페이즈 TID가 마지막보다 크다");
            return true;
        }

        if (IsAcceptedReward(9000011))
        {
            Lw.Warning("(튜토리얼 완료 확인) 튜토리얼 완료 보상 획득");
            return true;
        }

        // FindPlayerStage(400002) is dereferenced without a null check, so that stage record must
        // always exist.
        PlayerStage playerStage = GameApp.User.FindPlayerStage(400002);
        // With no retry on stage 400002, the tutorial is not treated as done on stage grounds,
        // regardless of brick position.
        if (playerStage.RetryCount <= 0)
            return false;

        Lw.Warning("(튜토리얼 완료 확인) 2번째 스테이지 완료");
        int brickIndex = playerStage.CurrentBrick.Index;
        // A brick index of exactly 9 passes this check. The gas-layer test in IsCompletedPhase
        // instead needs an index above 7.
        if (brickIndex < 9)
        {
            return false;
        }

        Lw.Warning("(튜토리얼 완료 확인) 2번째 스테이지 가스층 돌파");
        return true;
    }

    // 해당 페이즈의 완료여부
    // 조건에 따른 예외사항을 처리할 때는 페이즈 완료여부 -> 특정한 Lecture에 따라 다음 행동으로 넘어가질 수 있다.
    bool IsCompletedPhase(int phaseTID)
    {
        // Checks run in order. Tutorial cleared, missing phase, Complete flag, then phase-end
        // text. After that comes a per-phase goal test, so a Complete phase is finished even when
        // its current lecture is end text.
        if (GameApp.User.IsClearTutorial())
        {
            Lw.Warning("(페이즈 완료 확인) 튜토리얼이 이미 클리어되었다.");
            return true;
        }

        // 해당 페이즈 정보가 없으면 완료 처리한다.
        PlayerTutorial phase = GameApp.User.FindPlayerTutorial(phaseTID);
        if (phase == null)
        {
            Lw.Warning("(페이즈 완료 확인) 해당 페이즈가 존재하지 않는다. PhaseTID : {0}", phaseTID);
            return true;
        }

        // 페이즈, 대사
        PhaseCategory phaseCategory = phase.GetPhaseCategory();
        LectureCategory lectureCategory = phase.GetLectureCategory();

        Lw.Debug(" (페이즈 완료 확인) {0}, {1}", phaseCategory, lectureCategory);

        // 페이즈 완료 확인
        if (phase.Complete)
        {
            Lw.Warning("해당 페이즈가 이미 완료처리(phase.Complete)가 되어있다. PhaseTID : {0}", phaseTID);
            return true;
        }

        // 각 페이즈의 끝을 알리는 텍스트 대사들은 페이즈 완료조건을 만족하지 않는다. 다음 페이즈로 넘길 수 없다!
        bool endTextBool = IsPhaseEndText(lectureCategory);
        if (endTextBool)
        {
            Lw.Debug("End Text는 페이즈 완료를 검사하지 않는다. PhaseTID : {0}", phaseTID);
            return false;
        }


        bool checkReward = false;
        bool checkBrick = false;

        switch (phaseCategory)
        {
            // 1. 광석 모으기 퀘스트 완료
            case PhaseCategory.QUEST_GATHERING_ORE:
                checkReward = IsAcceptedReward(phaseTID);
                if (checkReward)
                    Lw.Warning("광석 모으기 퀘스트 보상을 이미 받았다.");
                return checkReward;

            // 2. 창고 업그레이드
            case PhaseCategory.UPGRADE_CARGO:
                // Any cargo other than TID 300001 means the upgrade was already done.
                bool condition1 = GameApp.User.Cargo.UsedCargoTID != 300001;  // 1단계 창고가 아님

                if (condition1)
                    Lw.Warning("창고 업그레이드를 이미 했다. CargoTID : {0}", GameApp.User.Cargo.UsedCargoTID);

                return condition1;

            // 3. 광석 모두 판매
            case PhaseCategory.QUEST_SELL_ALL_ORES:
                checkReward = IsAcceptedReward(phaseTID);
                if (checkReward)
                    Lw.Warning("광석 판매 퀘스트 보상을 이미 받았다.");
                return checkReward;

            // 4. 도구 업그레이드
            case PhaseCategory.UPGRADE_DRILL:
                // A drill level above 1 means the upgrade was already done.
                bool condition2 = GameApp.User.Drill.Level > 1;

                if (condition2)
                    Lw.Warning("도구 업그레이드를 이미 했다. Drill Level : {0}", GameApp.User.Drill.Level);

                return condition2;

            // 5. 장애물 지층
            case PhaseCategory.APPEAR_OBSTACLE_BRICK:
                // The obstacle layer counts as passed once the current stage's brick index exceeds
                // 6, or once the stage has any retry.
                checkBrick = IsPassedBrick(GameApp.User.CurrentStageTID, 6);
                if (checkBrick)
                    Lw.Warning("장애물 지층을 이미 지났다.");
                return checkBrick;

            // 6. 그로기 지층
            case PhaseCategory.HERO_GROGGY_STATE:
                checkBrick = IsPassedBrick(GameApp.User.CurrentStageTID, 10);
                if (checkBrick)
                    Lw.Warning("그로기 지층을 이미 지났다.");
                return checkBrick;

            // 7. 다음 스테이지로, 산맥 돌파 퍼즐
            case PhaseCategory.MOVE_NEXT_STAGE:
                // Stage 400002 being open is the goal of the next-stage phase. The record must
                // exist, since it is used without a null check.
                PlayerStage stage = GameApp.User.FindPlayerStage(400002);
                bool condition3 = stage.IsOpened;
                if (condition3)
                    Lw.Warning("2스테이지가 이미 열려있다.");
                return condition3;

            // 8. 도우미 교환 (1) [도우미 : 별 개수 확인] => (2) [도우미 : 교환 버튼 누르게 하기] => (3) [도우미 교환 완료]
            case PhaseCategory.EXCHANGE_SPECIAL_UNIT:
                // When the star reward is already claimed, the phase is done only if the unit was
                // actually exchanged. Otherwise the phase stays on to guide the exchange.
                if (IsAcceptedReward(phaseTID))
                {
                    bool condition4 = IsExchangedUnit();
                    if (condition4)
                        Lw.Warning("도우미 교환에 필요한 별을 얻었지만 도우미는 이미 교환되어있다.");
                    return condition4;
                }

                // 2대사 정보 유도가 있는 상태를 만족하지 않으면 -> 교환 버튼을 누르지 않아서 -> 도우미가 교환되지 않음 -> 이대로라면 3에 도달하지 못한다
                // Lecture ID로 체크하는 이유는 다른 대사에서도 도우미 관련 조건이 Lecture마다 다르기 때문에 변수 하나로 체크하는 방식은 사용하지 못한다.
                bool condition5 = lectureCategory == LectureCategory.EXCHANGE_SPECIAL_UNIT_INDUCE;
                if (condition5)
                    Lw.Warning("도우미 교환에 필요한 별을 얻지 못하였지만 교환버튼을 누르게 하는 행동유도를 하려고 한다.");

                return condition5;

            // 9. 도우미 임무 맛보기
            case PhaseCategory.MISSION_SPECIAL_UNIT:
                return IsCompletedMissionPhase(phaseTID);

            // 10. 가스층
            case PhaseCategory.APPEAR_GAS_BRICK:
                if (IsAcceptedReward(phaseTID))
                {
                    Lw.Warning("가스층 완료 보상을 이미 받았다.");
                    return true;
                }

                // The gas layer is fixed to stage 400002 and counts as passed above brick index 7,
                // or after any retry there.
                checkBrick = IsPassedBrick(400002, 7);
                if (checkBrick)
                    Lw.Warning("가스층을 이미 통과하였다.");

                return checkBrick;

            default:
                return false;
        }
    }

    // 해당 페이즈를 보상을 받았는지 확인
    bool IsAcceptedReward(int phaseTID)
    {
        // Any stored value above 0 counts as received.
        bool accepted = FindPhaseReward(phaseTID) > 0;
        if (accepted)
            Lw.Warning("이미 받은 보상입니다. PhaseTID : {0}", phaseTID);

        return accepted;
    }

    // 특정 스테이지에서 특정한 지층을 지나갔는지 확인
    bool IsPassedBrick(int stageTID, int index)
    {
        PlayerStage playerStage = GameApp.User.FindPlayerStage(stageTID);
        // Any retry of the stage counts as having passed every brick in it.
        if (playerStage.RetryCount > 0)
            return true;

        int brickIndex = playerStage.CurrentBrick.Index;
        Lw.Debug("해당 지층을 지나갔는지 확인, current {0} > target {1}", brickIndex, index);

        // The check is strictly greater. For example, index 6 needs the current brick at 7 or
        // deeper.
        return brickIndex > index;
    }

    // 특정한 도우미가 교환되었는지 확인
    bool IsExchangedUnit()
    {
        PlayerSpecialUnit unit = GameApp.User.FindPlayerSpecialUnit(kTutorialSpecialUnit);
        // FindPlayerSpecialUnit(kTutorialSpecialUnit) is used without a null check, so unit 100002
        // must always have a record.
        if (unit.IsExchanged)
        {
            Lw.Warning("이미 도우미가 교환되어있다.");
            return true;
        }
        else
        {
            Lw.Debug("도우미는 교환되어있지 않다.");
            return false;
        }
    }
    bool IsCompletedMissionPhase(int phaseTID)
    {
        PlayerTutorial phase = GameApp.User.FindPlayerTutorial(phaseTID);
        LectureCategory category = phase.GetLectureCategory();

        // DlgMission being present in the scene stands for the mission window being open.
        DlgMission dialog = FindObjectOfType<DlgMission>();

        Lw.Debug(" (임무 튜토리얼 완료 확인) Phase : {0}, Lecture : {1} ", phase.GetPhaseCategory(), category);

        // 튜토리얼 도우미와 교환되어 있는지 확인
        PlayerSpecialUnit unit = GameApp.User.FindPlayerSpecialUnit(kTutorialSpecialUnit);
        // Without the exchanged tutorial unit, the mission phase cannot be played, so it is
        // reported done and skipped.
        if (!unit.IsExchanged)
        {
            Lw.Debug("임무 튜토리얼 도우미가 없어서 다음 페이즈로.");
            return true;
        }

        // 튜토리얼 진행중 특정한 대사 예외
        switch (category)
        {
            // (1) 임무창 열기
            // 임무창이 열려있다면 이미 실행했다고 볼 수 있으므로 완료처리
            case LectureCategory.MISSION_SPECIAL_UNIT_BEGAN:
                if (dialog != null)
                {
                    Lw.Warning("임무창 열기, 임무창이 이미 열려있다.");
                    return true;
                }
                break;

            // (2) 임무 받기 - 수락 단계가 아니면 이미 실행했다고 볼수 있으므로 완료처리
            case LectureCategory.MISSION_SPECIAL_UNIT_INDUCE:
                // Any state other than ACCEPT means the mission was already taken, so the
                // accept-guide is skipped.
                if (unit.State != (int)SpecialUnitState.ACCEPT)
                {
                    Lw.Warning("임무 수락, 임무 수락 단계가 아니다. Unit State : {0}", unit.State);
                    return true;
                }
                break;

            // (3) 임무완료 - 진행중인 단계가 아니거나(수락 단계 포함) 임무창이 열려있지 않거나(진행상황을 확인할 수 있음!) = 이미 임무완료이다.
            case LectureCategory.MISSION_SPECIAL_UNIT_INDUCE2:
                // This lecture guides inside the mission window. If the window is closed, or the
                // unit is not in PROGRESS, the step is treated as done.
                if (dialog == null)
                {
                    Lw.Warning("임무 보상 바로받기, 임무창이 열려있지 않다.");
                    return true;
                }
                if (unit.State != (int)SpecialUnitState.PROGRESS)
                {
                    Lw.Warning("임무 보상 바로받기, 임무 진행 단계가 아니다. Unit State : {0}", unit.State);
                    return true;
                }
                break;

            // (4) 임무 완료하여 도우미 상태가 완료 단계가 되지 않은 경우에만 임무 튜토리얼이 이어진다
            // 도우미 상태를 체크하는 이유는 임무 튜토리얼이 진행되는 도중 시간제로 도우미를 부르지 못하는 상황이 일어날 가능성이 있기 때문!
            case LectureCategory.MISSION_SPECIAL_UNIT_ENDED:
                // The closing lecture is kept only when the unit reached END. In any other state
                // it is skipped, because the unit may be unavailable for time reasons.
                if (unit.State != (int)SpecialUnitState.END)
                {
                    Lw.Warning("임무 완료, 도우미 임무 완료가 되지않았다. Unit State : {0}", unit.State);
                    return true;
                }
                break;
        }

        Lw.Debug("예외사항 없음. 임무 튜토리얼 진행.");
        return false;
    }

    // 해당 페이즈를 종료를 알리는 페이즈인지 확인
    // 해당 페이즈를 종료를 알리는 Text 페이즈는 페이즈 완료 검사를 하지 않는다.
    // 예1) 광석획득퀘스트완료 페이즈의 진행이 모두 완료되었다(phase.complete)는 것은 이미 퀘스트를 완료한 상태이다. 이 때 한 페이즈가 종료되었음을 알리는 이 대사는 다음 페이즈로 가지 않고 실행되어야 한다.
    // 예2) 도우미임무수령 페이즈에서 퀘스트 보상을 수령한 이후 이 Text멘트가 퀘스트 완료를 받지 않은 상태에서 출력되어야 한다.
    bool IsPhaseEndText(LectureCategory category)
    {
        switch (category)
        {
            // 광석획득퀘스트완료
            case LectureCategory.QUEST_GATHERING_ORE_ENDED:
            // 창고업그레이드완료
            case LectureCategory.UPGRADE_CARGO_ENDED:
            // 도구업그레이드완료
            case LectureCategory.UPGRADE_DRILL_ENDED:
            // 장애물층등장완료
            case LectureCategory.APPEAR_OBSTACLE_BRICK_ENDED:
            // 그로기체험완료
            case LectureCategory.HERO_GROGGY_STATE_ENDED:
            // 도우미임무수령
            case LectureCategory.MISSION_SPECIAL_UNIT_ENDED:
            // 재도전층등장완료
            case LectureCategory.APPEAR_GAS_BRICK_ENDED:
                return true;
            default:
                return false;
        }
    }

    // TutorialLectureData TID 구하는 방법.
    // PlayerTutorial테이블에서 유도하는 방법이 있으나 (여러 케이스의 경우에 대비)
    // 그 방법을 사용할 수 없는 상황에서는 해당 메서드로 해당 대사의 TID를 구해야한다.
    int GetLectureTID(int lectureCategory)
    {
        // Lecture TIDs are 9100000 plus the category number. For example, category 40 gives
        // 9100040, the same value as kEpilogueLectureTID.
        int firstTID = 9100000;

        int tid = firstTID += lectureCategory;

        return tid;
    }

    /// <summary>
    /// 튜토리얼 대화 설명 출력에 필요한 문자열을 특정한 Lecture 아이디를 주어 얻는다.
    /// </summary>
    string GetDescription(int tid)
    {
        string descName = tid + "_Desc";

        // The localization key is the TID followed by "_Desc", for example "9100040_Desc".
        return Localization.Get(descName, true);
    }

    // 캐릭터 착지 상태를 설정하거나 원래 위치로 초기화한다.
    void RestHero(bool isStart)
    {
        // 현재 페이즈 및 대사정보
        PlayerTutorial data = GameApp.User.GetCurrentPlayerTutorial();
        // Without a current phase, the hero is left where it is, so an epilogue after the tutorial
        // may not move it.
        if (data == null)
            return;

        Lw.Debug("--------------- RestHero {0}", isStart);

        if (isStart)
            SendEvent(EventID.HeroResetPosition);
        else
            SendEvent(EventID.HeroSetInitialPosition);
    }

    // 이 메서드에서 특정한 Lecture(대사 단계)에 따라 다른 UI 화면을 닫을 때 제외시킬 수 있다.
    void CloseDialog(LectureCategory category)
    {
        // The listed lectures run on top of the puzzle book or mission window, so open panels are
        // kept. All other lectures close every EzPanel first.
        switch (category)
        {
            // 제외시키는 대사
            case LectureCategory.MOVE_NEXT_STAGE_READY:
            case LectureCategory.MOVE_NEXT_STAGE_BEGAN:
            case LectureCategory.MOVE_NEXT_STAGE_INDUCE:
            case LectureCategory.MISSION_SPECIAL_UNIT_BEGAN:
            case LectureCategory.MISSION_SPECIAL_UNIT_INDUCE:
            case LectureCategory.MISSION_SPECIAL_UNIT_ENDED:
            case LectureCategory.MISSION_SPECIAL_UNIT_INDUCE2:
            case LectureCategory.APPEAR_GAS_BRICK_READY:
                return;

            // 제외시키지 않는 대사들
            case LectureCategory.EXCHANGE_SPECIAL_UNIT_BEGAN:
            case LectureCategory.EXCHANGE_SPECIAL_UNIT_INDUCE:
            default:
                EzPanel.CloseAll();
                break;
        }
    }

    // 튜토리얼 대화에서 뜨는 UI가 화면에 남아있으지 않도록 한다.
    void ClearTutorialObject()
    {
        // Each reference is cleared after Destroy, so later null checks and the close callbacks
        // see no stale object.
        if (tutoMenu != null)
        {
            Destroy(tutoMenu.gameObject);
            tutoMenu = null;
        }
        if (tutoText != null)
        {
            Destroy(tutoText.gameObject);
            tutoText = null;
        }
        if (tutoItem != null)
        {
            Destroy(tutoItem.gameObject);
            tutoItem = null;
        }
        if (tutoMission != null)
        {
            Destroy(tutoMission.gameObject);
            tutoMission = null;
        }
        if (tutoPuzzle != null)
        {
            Destroy(tutoPuzzle.gameObject);
            tutoPuzzle = null;
        }
        if (tutoQuest != null)
        {
            Destroy(tutoQuest.gameObject);
            tutoQuest = null;
        }
    }

    void InitializeTutorial()
    {
        // Tutorial UI is removed before input is unblocked and the hero is reset.
        ClearTutorialObject();

        inputBlock.enabled = false;
        RestHero(false);
    }

    // 에필로그 대사. EpilogueManager.cs 참고.
    public void OpenEpilogueText()
    {
        // The epilogue line reuses the text prefab with a fixed lecture TID. It does not depend on
        // the tutorial phase, so it also works after the tutorial is finished.
        GameObject go = Instantiate(unitText, transform);
        if (go == null)
            return;

        tutoText = go.GetComponent<TutorialText>();
        if (tutoText == null)
            return;

        RestHero(true);

        // Closing the epilogue text only returns the hero. No lecture or phase moves.
        tutoText.SetDataSource(kEpilogueLectureTID, () =>
        {
            RestHero(false);
        });

        tutoText.Open();
    }

    // ======================== 이하는 튜토리얼 오브젝트 소환 메서드 ========================

    // 튜토리얼 화면에 대사 텍스트를 보여준다.
    void OpenText()
    {
        GameObject go = Instantiate(unitText, transform);
        if (go == null)
            return;

        // If the prefab lacks TutorialText, the SetDataSource call below fails, because this
        // reference is not null-checked.
        tutoText = go.GetComponent<TutorialText>();

        // 현재 페이즈 및 대사정보
        PlayerTutorial currentPhase = GameApp.User.GetCurrentPlayerTutorial();
        if (currentPhase == null)
            return;

        TutorialLectureData lectureData = FindData<TutorialLectureData>(currentPhase.LectureTID);
        if (lectureData == null)
        {
            return;
        }

        // The callback runs when the text closes. By then the text object is already destroyed, so
        // only the reference is cleared.
        tutoText.SetDataSource(currentPhase.LectureTID, () =>
        {
            // 이미 삭제됨. 위치 주의!
            if (tutoText != null)
                tutoText = null;

            // ResultTID에 따라 달라짐.
            // ResultTID = 0 : 특별한 동작 없이 다음 Lecture로 넘어간다.
            // ResultTID != 0 : 다음 Lecture로 넘어가지 않고 입력 차단만 해제한다.
            if (lectureData.ResultTID != 0)
            {
                inputBlock.enabled = false;
                RestHero(false);
            }
            else
            {
                Lw.Debug("튜토리얼 텍스트 닫기. MoveLecture()");
                MoveLecture();
            }
        });

        tutoText.Open();

        // 그로기 체험 대사에서는 스태미나를 0으로 만든다.
        if (currentPhase.GetLectureCategory() == LectureCategory.HERO_GROGGY_STATE_BEGAN)
        {
            // Stamina is set to 0 after the text opens so that the groggy state the lecture
            // describes actually happens. HandleHeroGroggyExited moves on when it ends.
            GameApp.User.Hero.CurStamina = 0;
        }
    }


    // 대사 퀘스트를 진행하는 화면을 보여준다.
    void OpenQuest()
    {
        // Only one tutorial quest may exist. Both the tracked one and any stray one left in the
        // scene are destroyed first, so progress updates reach the new one.
        if (tutoQuest != null)
        {
            // 이미 지정된 퀘스트 삭제
            Lw.Warning("튜토리얼 퀘스트를 생성하려는데 이미 지정된 퀘스트가 있다. 삭제해준다.");
            Destroy(tutoQuest.gameObject);
            tutoQuest = null;
        }

        TutorialQuest _tutoQuest = FindObjectOfType<TutorialQuest>();
        if (_tutoQuest != null)
        {
            Lw.Warning("튜토리얼 퀘스트를 생성하려는데 씬 내에 퀘스트 오브젝트가 남아있다. 삭제해준다.");
            Destroy(_tutoQuest.gameObject);
        }

        // 퀘스트 정보
        GameObject go = Instantiate(quest, transform);
        if (go == null)
            return;

        tutoQuest = go.GetComponent<TutorialQuest>();
        if (tutoQuest == null)
            return;

        PlayerTutorial currentPhase = GameApp.User.GetCurrentPlayerTutorial();
        if (currentPhase == null)
            return;

        // The quest reports a result TID on close. 0 moves to the next lecture, and any other
        // value jumps to that lecture.
        tutoQuest.SetDataSource(currentPhase.LectureTID, (int resultTID) =>
        {
            // 이미 삭제됨. 위치 주의!
            if (tutoQuest != null)
                tutoQuest = null;

            Lw.Debug("튜토리얼 퀘스트 닫기. MoveLecture(). resultTID : {0}", resultTID);
            MoveLecture(resultTID);
        });

        tutoQuest.Open();
    }

    // 보상창을 보여준다.
    void OpenReward()
    {
        // 현재 페이즈 및 대사정보
        PlayerTutorial phase = GameApp.User.GetCurrentPlayerTutorial();
        if (phase == null)
            return;

        // A reward already recorded on this device is not shown again. The tutorial just moves on.
        if (IsAcceptedReward(phase.TID))
        {
            RestHero(false);
            MoveLecture();

            return;
        }

        TutorialLectureData lectureData = FindData<TutorialLectureData>(phase.LectureTID);
        if (lectureData == null)
            return;

        // RewardTID and RewardCount are parallel lists. The loop below indexes counts by the
        // length of tids, so counts must have at least as many entries.
        int[] tids = lectureData.RewardTID.ToArray();
        int[] counts = lectureData.RewardCount.ToArray();

        // 보상창
        ShopRewardPopup.Show(tids, counts, (popup) =>
        {
            Lw.Debug("튜토리얼 보상 닫기. MoveLecture().");
            // 페이즈 보상을 받아준다.
            if (!IsAcceptedReward(phase.TID))
            {
                for (int i = 0; i < tids.Length; i++)
                {
                    GameApp.User.AddItem(tids[i], counts[i]);
                }

                // The record is written only after all items are added.
                RecordPhaseReward(phase.TID);
            }

            RestHero(false);
            MoveLecture();
        });
    }

    // 튜토리얼 행동 유도를 보여준다.
    void OpenInduce()
    {
        // 현재 페이즈 및 대사정보
        PlayerTutorial data = GameApp.User.GetCurrentPlayerTutorial();
        if (data == null)
        {
            Lw.Warning("행동유도를 하려는데 Phase가 없다. CurrentTutorialTID : {0}", GameApp.User.CurrentTutorialTID);
            return;
        }
        TutorialLectureData lectureData = FindData<TutorialLectureData>(data.LectureTID);
        if (lectureData == null)
        {
            Lw.Warning("행동유도를 하려는데 LectureData가 없다. LectureTID : {0}", data.LectureTID);
            return;
        }
        int lectureCategory = (int)data.GetLectureCategory();

        // The Induce values follow TutorialInduceType. An unknown value shows nothing and leaves
        // the input block as PlayLecture set it.
        switch (lectureData.Induce)
        {
            // --> 특정한 UI에 대해 행동유도(Arrow)를 보여줌.
            // 1. 창고 업그레이드에 대한 튜토리얼 행동유도
            // 2. 광석 전부 판매에 대한 튜토리얼 행동유도
            // 3. 도구 업그레이드에 대한 튜토리얼 행동유도
            case (int)TutorialInduceType.UpgradeCargo:
            case (int)TutorialInduceType.SellAllOres:
            case (int)TutorialInduceType.LevelUpDrill:
            // 6. 도우미 교환 튜토리얼 행동유도. 도우미 임무버튼을 선택하여 도우미 선택창을 연다.
            case (int)TutorialInduceType.ExchangeUnit:
                OpenInduceMenu(lectureCategory);
                break;

            // --> 특정한 아이템을 사용하도록 유도(Arrow + block)
            // 4. 다이너마이트 행동유도
            case (int)TutorialInduceType.Dynamite:
                OpenInduceUsedItem(lectureCategory);
                break;

            // --> [다음 스테이지 행동유도 퍼즐화면 + Epilogue Dialog 비활성화] + 퍼즐 next버튼 선택(Arrow) => 특정한 버튼을 누르게 함.
            // 5. 다음 스테이지 행동유도 튜토리얼
            case (int)TutorialInduceType.NextStage:
                OpenInducePuzzle(lectureCategory);
                break;

            // --> 특정한 동작을 행동유도 => 임무 선택 화면 여는 행동유도(Arrow + block)
            // 7. 도우미 임무 받기
            case (int)TutorialInduceType.AcceptMission:
                OpenInduceMission(lectureCategory);
                break;

            // --> [임무완료 UI + Epilogue Dialog 비활성화] + 강제로 퀘스트 보상골드+10연마석 추가 => 임무 완료버튼 행동유도(Arrow + block)
            // 8. 도우미 임무 완료
            case (int)TutorialInduceType.CompleteMission:
                OpenInduceMission(lectureCategory);
                break;
        }
    }

    // 행동유도를 보여준다.
    void OpenInduceMenu(int category)
    {
        GameObject go = Instantiate(menu, transform);
        if (go != null)
        {
            tutoMenu = go.GetComponent<TutorialMenuItem>();
            // The menu guide is given the tracked menu state, so it can start from an already open
            // menu page.
            tutoMenu.Open(category, m_isOpenedMenu, m_menuPageIndex, () =>
            {
                RestHero(false);

                // 이미 삭제됨. 위치 주의!
                if (tutoMenu != null)
                    tutoMenu = null;

                // While a quest is still open, closing the menu guide closes the quest instead.
                // The quest's own callback then moves the lecture, so it moves only once.
                if (tutoQuest != null)
                {
                    Lw.Debug(" ------ 메뉴 행동유도 이후에 열려있는 퀘스트를 닫는다. current LectureTID : {0}", category);
                    tutoQuest.Close();
                }
                else
                {
                    Lw.Debug("튜토리얼 행동유도 닫기 [메뉴 페이즈]. MoveLecture().");
                    MoveLecture();
                }
            });
        }
    }

    // 행동유도를 보여준다.
    void OpenInduceUsedItem(int category)
    {
        PlayerStage playerStage = GameApp.User.GetCurrentPlayerStage();
        // The dynamite guide makes sense only on an obstacle brick. Elsewhere the lecture is
        // skipped without showing anything.
        if (!playerStage.IsObstacleBrick)
        {
            Lw.Warning("장애물 지층에서 다이너마이트 행동유도를 생성하려는데 장애물 층이 아니다.");
            RestHero(false);
            MoveLecture();
            return;
        }

        // Input stays open so the player can use the item, because the guide object itself
        // controls what can be tapped.
        inputBlock.enabled = false;

        GameObject go = Instantiate(useItem, transform);
        if (go == null)
            return;

        tutoItem = go.GetComponent<TutorialUseItem>();
        tutoItem.Open(category, m_isOpenedMenu, () =>
        {
            // 이미 삭제됨. 위치 주의!
            if (tutoItem != null)
                tutoItem = null;

            RestHero(false);

            Lw.Debug("튜토리얼 행동유도 닫기 [다이너마이트 사용 페이즈]. MoveLecture().");
            MoveLecture();
        });
    }

    // 행동유도를 보여준다.
    void OpenInducePuzzle(int category)
    {
        // The puzzle book is opened before the guide is created, so the guide's arrow has its
        // target.
        OpenDialogPuzzle(category);

        GameObject go = Instantiate(puzzleNext, transform);
        if (go == null)
            return;

        tutoPuzzle = go.GetComponent<TutorialPuzzleNext>();
        tutoPuzzle.Open(category, () =>
        {
            // 이미 삭제됨. 위치 주의!
            if (tutoPuzzle != null)
                tutoPuzzle = null;

            RestHero(false);

            Lw.Debug("튜토리얼 행동유도 닫기 [다음 스테이지 페이즈]. MoveLecture().");
            MoveLecture();
        });
    }

    // 행동유도를 보여준다.
    // 행동유도 대사(InduceAcceptMission, InduceCompleteMission)에서 커진 임무 창을 보여줌.
    // 임무 창에서 도우미 임무에 대한 정보, 현재 임무 수준 등을 볼 수 있음.
    void OpenInduceMission(int category)
    {
        // The mission window is opened, when needed, before the guide is created, for the same
        // reason.
        OpenDialogMission(category);

        GameObject go = Instantiate(mission, transform);
        if (go == null)
            return;

        tutoMission = go.GetComponent<TutorialMission>();
        tutoMission.Open(category, m_isOpenedMenu, () =>
        {
            // 이미 삭제됨. 위치 주의!
            if (tutoMission != null)
                tutoMission = null;

            RestHero(false);

            Lw.Debug("튜토리얼 행동유도 닫기 [임무 페이즈]. MoveLecture().");
            MoveLecture();
        });
    }

    // 특정한 대사(Lecture)에서 임무창 열기. 그 이후에만 튜토리얼 대사(MISSION_SPECIAL_UNIT_INDUCE2)가 나오는데,
    // 플레이어를 임무창이 유도한다.
    void OpenDialogMission(int category)
    {
        LectureCategory lectureCategory = (LectureCategory)category;

        switch (lectureCategory)
        {
            // 임무 창 열기
            case LectureCategory.MISSION_SPECIAL_UNIT_INDUCE2:
                DlgMission dialog = FindObjectOfType<DlgMission>();
                // An open window is reused, so a second DlgMission is never stacked.
                if (dialog != null)
                    return;

                // The unit shown comes from the current stage's SpecialUnitID, not from
                // kTutorialSpecialUnit.
                StageData stageData = FindData<StageData>(GameApp.User.CurrentStageTID);
                if (stageData == null)
                    return;

                PlayerSpecialUnit unit = GameApp.User.FindPlayerSpecialUnit(stageData.SpecialUnitID);
                if (unit == null)
                    return;

                DlgMission.Show(unit.TID, (SpecialUnitState)unit.State, null);
                break;
        }
    }

    // 특정한 대사(Lecture)에서 퍼즐 창 열기. 그 이후에만 튜토리얼 대사(MOVE_NEXT_STAGE_INDUCE)가 나오는데,
    // 플레이어를 퍼즐창이 유도한다.
    void OpenDialogPuzzle(int category)
    {
        LectureCategory lectureCategory = (LectureCategory)category;

        switch (lectureCategory)
        {
            case LectureCategory.MOVE_NEXT_STAGE_INDUCE:
                // 퍼즐 창 열기
                DlgPuzzleBook dialog = FindObjectOfType<DlgPuzzleBook>();
                if (dialog != null)
                    return;

                DlgPuzzleBook.Show(true, null);
                break;
        }
    }

    // ======================== 이하는 뷰 업데이트 메서드 ========================

    #region handler

    // 현재 페이즈가 갱신된 경우
    void HandlePhaseTIDUpdated(object sender, GameEventArgs e)
    {
        // 다른 유저의 튜토리얼 저장 아이디를 받았는데 현재 유저가 클리어한 상태라면? -> 튜토리얼 초기화로 해결
        if (IsCompletedTutorial())
        {
            InitializeTutorial();

            if (GameApp.User.CurrentTutorialTID <= 9000011)
            {
                GameApp.User.CurrentTutorialTID = 9000012;
            }

            // 튜토리얼이 완료되었으면 스테이지 완료시 발생하는 이벤트 처리 로직도 바꿔줘야 한다.
            RemoveEventListeners();
            AddEventListener(EventID.StageDiggingComplete, HandleLastStageDiggingComplete);
        }
        else
        {
            PlayLecture();
        }
    }

    // 현재 유저에게 특정한 Phase의 대사가 설정되면 호출되며 해당 대사로의 이동을 요청한다.
    void HandleLectureTIDUpdated(object sender, GameEventArgs e)
    {
        PlayLecture();
    }

    // 해당 Phase가 모두 끝나면(대사가 소진되면) 해당 페이즈완료, 다음 페이즈로 넘어간다.
    void HandlePhaseCompleted(object sender, GameEventArgs e)
    {
        MovePhase();
    }

    // 창고에 광석이 추가되는 경우 [튜토리얼 : 광석 모으기 퀘스트] 진행 상황에 반영하고, 퀘스트 목표 달성 시 퀘스트 화면을 닫는다.
    // 퀘스트가 닫힌 이후는 HandlePhaseCompleted() 함수가 호출되어 Tutorial이 다음 대사로 넘어간다.
    // HandlePhaseCompleted, HandlePhaseTIDUpdated, HandleLectureTIDUpdated에서 대사가 바뀌면 대사이동로직(PlayLecture)이 실행됨.
    void HandleCargoOreAdded(object sender, GameEventArgs e)
    {
        PlayerTutorial phase = GameApp.User.GetCurrentPlayerTutorial();
        if (phase == null)
            return;

        LectureCategory category = phase.GetLectureCategory();

        if (category == LectureCategory.QUEST_GATHERING_ORE_BEGAN)
        {
            TutorialLectureData lectureData = FindData<TutorialLectureData>(phase.LectureTID);
            if (lectureData == null)
                return;

            // The quest object must exist during QUEST_GATHERING_ORE_BEGAN, because tutoQuest is
            // used below without a null check.
            m_oreCount += e.GetValue<int>("Count");

            // 슬라이더 진행 상황 갱신
            tutoQuest.SetProgressRate(m_oreCount, lectureData.QuestTargetCount);

            // 광석 N개 획득 퀘스트 완료
            if (m_oreCount >= lectureData.QuestTargetCount)
            {
                // Closing the quest fires its callback, which moves the lecture. The count is not
                // reset here.
                tutoQuest.Close();
            }
        }
    }

    // 현재 스테이지 층이 변경되면 호출된다, 변경된 층에 따라 튜토리얼 진행 상황을 확인한다.
    void HandleStageCurrentDepthUpdated(object sender, GameEventArgs e)
    {
        PlayerTutorial phase = GameApp.User.GetCurrentPlayerTutorial();
        if (phase == null)
            return;

        LectureCategory category = phase.GetLectureCategory();
        PlayerStage playerStage = GameApp.User.GetCurrentPlayerStage();

        // 광석 판매 페이즈 이면서 특정한 대사
        if (category == LectureCategory.QUEST_SELL_ALL_ORES_BEGAN)
        {
            // index가 4번째 지층 이상으로(목표 지층까지 더 아래로) 내려가면 강제로 다음 페이즈로 넘긴다. (지나간 상황)
            // 강제로 지층을 이동하는 튜토리얼의 경우 이 메서드로 다음 페이즈로 넘어간다 
            if (playerStage.CurrentBrick.Index < 4)
                return;

            TutorialLectureData lectureData = FindData<TutorialLectureData>(phase.LectureTID);
            MoveLecture(lectureData.ExceptTID);
        }
        // 그로기 체험 페이즈 이면서 특정한 대사
        else if (category == LectureCategory.HERO_GROGGY_STATE_READY)
        {
            // index가 지룡의 안식처에 도달하기 전까지는 대사 실행 X
            if (playerStage.CurrentBrick.Index < 9)
                return;

            MoveLecture();
        }
    }

    // 창고가 보유한 게임 머니 변경을 확인하여 [튜토리얼 : 광석 판매 퀘스트] 진행 상황에 반영한다.
    void HandleGameMoneyUpdated(object sender, GameEventArgs e)
    {
        PlayerTutorial phase = GameApp.User.GetCurrentPlayerTutorial();
        if (phase == null)
            return;

        LectureCategory category = phase.GetLectureCategory();

        if (category == LectureCategory.QUEST_SELL_ALL_ORES_BEGAN)
        {
            TutorialLectureData lectureData = FindData<TutorialLectureData>(phase.LectureTID);

            // 슬라이더 진행 상황 갱신
            tutoQuest.SetProgressRate((int)GameApp.User.GameMoney, lectureData.QuestTargetCount);

            // 광석 판매 목표 금액 달성 시 퀘스트를 닫는다.
            // 퀘스트가 닫힌 이후는 HandlePhaseCompleted() 함수가 호출되어 Tutorial이 다음 대사로 넘어간다.
            // HandlePhaseCompleted, HandlePhaseTIDUpdated, HandleLectureTIDUpdated에서 대사가 바뀌면 대사이동로직(PlayLecture)이 실행됨.
            if (GameApp.User.GameMoney >= lectureData.QuestTargetCount)
            {
                tutoQuest.Close();
                return;
            }
        }
    }

    // 현재 스테이지 지층이 특정한 지층에 도달하면 강제로 대사를 실행한다.
    void HandleBrickChanged(object sender, GameEventArgs e)
    {
        PlayerTutorial phase = GameApp.User.GetCurrentPlayerTutorial();
        if (phase == null)
            return;

        LectureCategory category = phase.GetLectureCategory();

        // 현재 스테이지 정보
        PlayerStage playerStage = GameApp.User.GetCurrentPlayerStage();
        // 해당 튜토리얼 대사 정보
        TutorialLectureData lectureData = FindData<TutorialLectureData>(phase.LectureTID);

        // 장애물 및 재시도 층 - 지나가더라도 해당 튜토리얼 페이즈를 지나지 못했다면 지나간다.
        if (playerStage.IsObstacleBrick)
        {
            // 현재 페이즈가 장애물층보다 이전이라면(튜토리얼을 스킵한 경우) 장애물층으로 강제로 넘어간다.
            if (phase.GetPhaseCategory() < PhaseCategory.APPEAR_OBSTACLE_BRICK)
            {
                Lw.Warning("장애물층이 나타났는데 장애물층 이전 페이즈라면 장애물층으로 넘어간다. {0}, {1}", phase.GetPhaseCategory(), phase.GetLectureCategory());

                int phaseTID = 9000006;
                MovePhase(phaseTID);
            }

            // 장애물 지층 페이즈이면서 [장애물지층도달페이즈]인 경우
            // 다음 대사 Lecutre로 넘어가게 한다.
            if (category == LectureCategory.APPEAR_OBSTACLE_BRICK_READY)
            {
                // An open menu page is closed first so the obstacle lecture is not hidden behind
                // it.
                if (m_isOpenedMenu)
                    SendEvent(EventID.MenuPageClosed);

                Lw.Debug("장애물 지층 페이즈에 장애물 지층 도달, MoveLecture()");

                MoveLecture();
            }
        }
        // 가스 및 재시도 층 
        else if (playerStage.IsGasBrick)
        {
            // 현재 페이즈가 가스층보다 이전이라면(튜토리얼을 스킵한 경우) 가스층으로 강제로 넘어간다.
            if (phase.GetPhaseCategory() < PhaseCategory.APPEAR_GAS_BRICK)
            {
                Lw.Warning("가스층 나타났는데 가스층 이전 페이즈라면 가스층으로 넘어간다. {0}, {1}", phase.GetPhaseCategory(), phase.GetLectureCategory());

                int phaseTID = 9000011;
                MovePhase(phaseTID);
            }

            if (category == LectureCategory.APPEAR_GAS_BRICK_READY)
            {
                Lw.Debug("가스 지층 페이즈에 가스 지층 도달, MoveLecture()");

                MoveLecture();
            }
        }
        // 산맥 돌파를 실패하거나 가스를 실패하여 재시도층으로 이동하면 다음 Lecture로 강제로 이동한다.
        else if (playerStage.IsRepeatBrick)
        {
            // 산맥돌파실패대사 혹은 가스층실패대사를 보고 재도전 지층으로 떨어진 경우
            if (category == LectureCategory.APPEAR_GAS_BRICK_BEGAN)
            {
                Lw.Debug("재도전 층 도달. {0}, ExceptTID : {1}", category, lectureData.ExceptTID);
                MoveLecture(lectureData.ExceptTID);
            }
        }
        // 각 페이즈에서 벗어나서 지층이 이동한 경우 -> 특정한 튜토리얼 대사로 넘어간다.
        else
        {
            // 가스층 및 재시도 페이즈, 재도전 층 이렇게 3개 페이즈가 끝날 때 튜토리얼은 종료된다!
            if (playerStage.TID != 400002)
                return;

            // 튜토리얼이 이미 클리어되었으면 처리하지 않는다.
            if (GameApp.User.IsClearTutorial())
            {
                return;
            }

            // 산맥 돌파와 재도전 층 이후 지층 변경시 가스층으로 이동하는 경우 대사 갱신
            // 1. 가스층이 실패하고 산맥돌파 재도전층 이후로 돌아간 상황
            // 2. * 산맥돌파층 이후 ~ 재도전층 이전까지 갔다가 가스층 이후로 이동된 상황 -> 가스 실패 Lecture를 보지 못했기 때문에 실패 페이즈를 건너뛴 상황이므로 APPEAR_GAS_BRICK_BEGAN에 대해 처리해준다.
            // 보통 지층이 산맥돌파층 이후 가스층 이전으로 되돌아간 경우는 Lecture가 APPEAR_GAS_BRICK_ENDED(3번)밖에 없지만 재도전층 건너뛰는 경우는 APPEAR_GAS_BRICK_BEGAN(2번)일 수 있다.
            // 이당시 이 케이스가 왜 문제되냐면 가스층도달대사가 출력되고 난 이후에 이 지층이 발동하면 무한 튜토리얼이 돼버린다.

            // 산맥 돌파 페이즈
            if (IsPassedBrick(playerStage.TID, 6))
            {
                if (category == LectureCategory.APPEAR_GAS_BRICK_BEGAN || category == LectureCategory.APPEAR_GAS_BRICK_FAIL)
                {
                    Lw.Debug("가스층 페이즈에서 가스층을 지나갔다. {0}, ExceptTID : {1}", category, lectureData.ExceptTID);
                    MoveLecture(lectureData.ResultTID);
                }
            }

            // 재도전 페이즈 종료
            if (IsPassedBrick(playerStage.TID, 7))
            {
                // Past the brick-7 checkpoint, or after any retry, the tutorial is ended by
                // setting the TID one past the last phase.
                GameApp.User.CurrentTutorialTID = 9000012;
            }
        }
    }

    // 첫 번째 스테이지(스테이지 순서 기준 첫 번째) 디깅을 성공하면 다음 대사로 이동
    void HandleFirstStageDiggingComplete(object sender, GameEventArgs e)
    {
        PlayerTutorial phase = GameApp.User.GetCurrentPlayerTutorial();
        if (phase == null)
            return;

        LectureCategory category = phase.GetLectureCategory();

        // 첫 번째 스테이지 디깅 완료처리를 할 때 튜토리얼 대사가 스킵되면 다음 대사로 넘어간다.
        if (category == LectureCategory.MOVE_NEXT_STAGE_READY && GameApp.User.CurrentStageTID == 400001)
        {
            MoveLecture();
        }
    }

    // 특정한 스테이지(스테이지 순서 기준 마지막) 디깅을 성공하면 에필로그 컷씬 요청
    void HandleLastStageDiggingComplete(object sender, GameEventArgs e)
    {
        // 특정한 스테이지 우선 확인
        if (GameApp.User.CurrentStageTID == 400013 && !GameApp.User.IsShowEpilogue)
        {
            GameApp.User.IsShowEpilogue = true;

            GameObject go = ResourceManager.Instantiate("CP_Epilogue", transform);
            // The cutscene prefab is scaled by 100 to fit under this transform. The z scale
            // becomes 0 because the two-argument Vector3 constructor is used.
            go.transform.localScale = new Vector3(100f, 100f);

            Epilogue epilogue = go.GetComponent<Epilogue>();
            epilogue.SetDataSource(() =>
            {
                OpenEpilogueText();
            });
        }
    }

    // 그로기 끝을 감지함
    // 캐릭터 스테이터스가 0이 되어 그로기에 빠져있는 상황에 (튜토리얼상 일부 강제 구간에서는) 캐릭터가 빠져나와야 행동 유도 화살표, 대사 출력, 메뉴 클릭 등의 행동을 할 수 있다.
    // 그 강제 구간은 HERO_GROGGY_STATE
    void HandleHeroGroggyExited(object sender, GameEventArgs e)
    {
        PlayerTutorial phase = GameApp.User.GetCurrentPlayerTutorial();
        if (phase == null)
            return;

        LectureCategory category = phase.GetLectureCategory();

        // Only the READY2 groggy lecture waits for the hero to leave the groggy state.
        if (category == LectureCategory.HERO_GROGGY_STATE_READY2)
        {
            MoveLecture();
        }
    }

    #endregion
}
