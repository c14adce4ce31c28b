/*
 * Turns player touches and hero ground hits into damage on the current stage's brick, handles
 * stamina recovery while the hero is groggy, runs the animated move between stages, and swaps
 * environment effects for fever and event stages. OnInit caches the stage, the coin and
 * touch-effect managers and the touch power, hooks EasyTouch and starts two one-second repeats;
 * Start then registers the game-event listeners and builds the effects. Touches and ground hits
 * both pick one target in the same order: event coin, obstacle brick, gas brick, ranking coin,
 * then the focused ore. The shared flags for brick changing, candy power and fever are set only by
 * event listeners, and m_coroutine lets only one stage move run at a time.
 */
using System;
using System.Collections;
using DG.Tweening;
using DataModel;
using HedgehogTeam.EasyTouch;
using Newtonsoft.Json;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;
using DorroNo;

public class GameRule : XBehaviour
{
    /// <summary>
    /// Faded out and back in by CoMoveStage around every stage move.
    /// </summary>
    public UI2DSprite Cargo;
    public GameStageController StageController;

    /// <summary>
    /// True between GAME_BEGIN_BRICK_CHANGING and GAME_END_BRICK_CHANGING; while set, touches and
    /// hero ground hits are dropped.
    /// </summary>
    private bool m_isChangingBrick;
    /// <summary>
    /// Triples touch dig power, drill dig power and per-touch stamina recovery, and is passed to
    /// the coin managers as usingPowerCandy.
    /// </summary>
    private bool m_appliedCandyPower;
    /// <summary>
    /// Chooses the fever environment effect, and while true hero ground hits cost no stamina.
    /// </summary>
    private bool m_isFever;
    /// <summary>
    /// Handle of the running stage move; non-null blocks any new move, and CoMoveStage sets it back
    /// to null when it ends, including on its early exit.
    /// </summary>
    private Coroutine m_coroutine;
    /// <summary>
    /// Reassigned on init, on GAME_ACTIVE_STAGE_CHANGED, and swapped to the event stage and back by
    /// the enter and exit handlers.
    /// </summary>
    private PlayerStage m_currentStage;
    private TouchFxManager m_touchFx;
    private RankingCoinManager m_rankCoinManager;
    private EventCoinManager m_eventCoinManager;

    #region test
    [DorroNo.ReadOnly]
    public int touchCount;
    public int touchCountLimit;
    #endregion

    private GameObject m_envFxBasic;
    private GameObject m_envFxFever;

    /// <summary>
    /// Base touch damage taken from the HeroData of the hero's current level; refreshed by
    /// HandleHeroLevelChanged.
    /// </summary>
    public float TouchPower { get; private set; }

    #region DorroNo 오버라이드

    protected override void OnInit()
    {
        m_currentStage = GameApp.User.GetCurrentPlayerStage();
        // These managers are looked up once here and then used directly by the hit paths, so they
        // must already be in the scene when OnInit runs.
        m_touchFx = FindObjectOfType<TouchFxManager>();
        m_rankCoinManager = FindObjectOfType<RankingCoinManager>();
        m_eventCoinManager = FindObjectOfType<EventCoinManager>();

        var heroData = FindData<HeroData>(GameApp.User.Hero.LevelTID);
        TouchPower = heroData.TouchDamage;
        // Removed again in OnRelease so a released GameRule stops receiving touches.
        EasyTouch.On_TouchStart += OnTouchStart;
        // Repeats the method named by NamedMethod.UpdateStamina once per second, starting
        // immediately.
        InvokeRepeating(NamedMethod.UpdateStamina, 0f, 1f);

        // touchCount is cleared every second, starting now.
        InvokeRepeating(nameof(ResetTouchCounter), 0f, 1f);
    }

    void ResetTouchCounter()
    {
        touchCount = 0;
    }

    protected override void OnRelease()
    {
        DestroyEnvironmentFx();
        EasyTouch.On_TouchStart -= OnTouchStart;
    }

    #endregion

    #region MonoBehaviour 오버라이드

    protected void Start()
    {
        // The normal-game listeners are kept as a separate group so entering an event stage can
        // drop them and exiting can add them back.
        SubscribeNormalGameEvents();
        AddEventListener(GameEvent.GAME_BACK_BUTTON, HandleTryPrevStage);
        AddEventListener(GameEvent.GAME_FORWARD_BUTTON, HandleTryNextStage);
        AddEventListener(GameEvent.GAME_DYNAMITE_void, HandleUseDynamite);
        AddEventListener(GameEvent.UI_GAS_LAYER_AD_COMPLETED, HandleGasLayerAdShown);
        AddEventListener(GameEvent.GAME_GROUND_HIT, HandleSpineUnitGroundHit);
        AddEventListener(GameEvent.HERO_CHANGED_LEVEL, HandleHeroLevelChanged);
        AddEventListener(GameEvent.GAME_ACTIVATE_FEVER_MODE, (sender, e) =>
        {
            m_isFever = true;
            SetActiveEnvironmentFx();
        });
        AddEventListener(GameEvent.GAME_INACTIVATE_FEVER_MODE, (sender, e) =>
        {
            m_isFever = false;
            SetActiveEnvironmentFx();
        });
        AddEventListener(GameEvent.GAME_ENTER_EVENT_STAGE, HandleEnterEventStage);
        AddEventListener(GameEvent.GAME_EXIT_EVENT_STAGE, HandleExitEventStage);
        AddEventListener(GameEvent.GAME_APPLY_CANDY_POWER, (sender, e) =>
        {
            m_appliedCandyPower = true;
        });
        AddEventListener(GameEvent.GAME_REMOVE_CANDY_POWER, (sender, e) =>
        {
            m_appliedCandyPower = false;
        });
        AddEventListener(GameEvent.GAME_BEGIN_BRICK_CHANGING, (s, e) =>
        {
            m_isChangingBrick = true;
            Lw.Debug("LAND_CONTROLLER_BRICK_CHANGING");
        });
        AddEventListener(GameEvent.GAME_END_BRICK_CHANGING, (s, e) =>
        {
            m_isChangingBrick = false;
            Lw.Debug("LAND_CONTROLLER_BRICK_CHANGED");
        });
        // Created effects start inactive, so SetActiveEnvironmentFx must follow to show the basic
        // or fever one.
        CreateEnvironmentFx();
        SetActiveEnvironmentFx();
    }

    #endregion

    #region 스테이지 이동 메소드

    public void MoveNextStage()
    {
        // A non-null handle means a move is still animating; starting a second one would overlap
        // fades and stage moves.
        if (m_coroutine != null)
        {
            Lw.Warning("Move to the next stage has already begun.");
            return;
        }
        if (m_currentStage.IsEventStage())
        {
            GameNotice.Show(Localization.Get("ERR_UNAVAILABLE_ACTION_EVENT_STAGE"), 2.3f);
            return;
        }
        // nextOwner is the user's current stage, not the target; at least nine owned puzzle pieces
        // on it are required before moving on.
        var nextOwner = GameApp.User.GetCurrentPlayerStage();
        if (nextOwner.OwningPuzzlePieces.Length < 9)
        {
            Lw.Warning("The number of puzzles is lack to enter the next stage. Puzzle Length : {0}", nextOwner.OwningPuzzlePieces.Length);
            return;
        }
        // Stage TIDs are treated as consecutive: current 105 targets 106.
        var targetStageTID = m_currentStage.TID + 1;
        var nextStage = GameApp.User.FindPlayerStage(targetStageTID);
        if (nextStage == null)
        {
            Lw.Warning("the next stage is not exist. StageTID : {0}", targetStageTID);
            return;
        }
        // The next stage is opened here so the move never lands on a closed stage.
        if (!nextStage.IsOpened)
        {
            nextStage.IsOpened = true;
        }
        m_coroutine = StartCoroutine(CoMoveStage(targetStageTID));
    }

    public void MovePrevStage()
    {
        if (m_coroutine != null)
        {
            Lw.Warning("Move to the prev stage has already begun.");
            return;
        }
        if (m_currentStage.IsEventStage())
        {
            GameNotice.Show(Localization.Get("ERR_UNAVAILABLE_ACTION_EVENT_STAGE"), 2.3f);
            return;
        }
        // Unlike MoveNextStage there is no puzzle-piece or opened check; only the existence of TID
        // minus one matters.
        var targetStageTID = m_currentStage.TID - 1;
        var nextStage = GameApp.User.FindPlayerStage(targetStageTID);
        if (nextStage == null)
        {
            Lw.Warning("the prev stage is not exist. StageTID : {0}", targetStageTID);
            return;
        }
        m_coroutine = StartCoroutine(CoMoveStage(targetStageTID));
    }

    private IEnumerator CoMoveStage(int targetStageTID)
    {
        // Repeats the event-stage check because the handlers for the back and forward buttons and
        // the puzzle book start this coroutine directly.
        if (m_currentStage.IsEventStage())
        {
            GameNotice.Show(Localization.Get("ERR_UNAVAILABLE_ACTION_EVENT_STAGE"), 2.3f);
            // StartCoroutine runs this body up to the first yield before returning, so clearing
            // m_coroutine without yielding would be overwritten by the caller's assignment and
            // block every later move; waiting one frame makes the null stick.
            yield return null;
            m_coroutine = null;
            yield break;
        }
        int currentStageTID = m_currentStage.TID;
        var beforeArgs = new GameEventArgs();
        beforeArgs.Add("PrevStageTID", currentStageTID);
        beforeArgs.Add("StageTID", targetStageTID);
        SendEvent(GameEvent.GAME_STAGE_BEFORE_CHANGED, beforeArgs);
        // Starts fading Cargo out; the 0.1 s wait below lets the fade get under way before the
        // controller moves.
        DOTweenEx.FadeTo(Cargo, new TweenArg<float>(0f, null, 0f, 0.2f, Ease.OutQuad, 1, null));
        yield return new WaitForSeconds(0.1f);
        // Direction comes from comparing TIDs: 105 to 106 calls MoveNextTargetStage, 105 to 104
        // calls MovePrevTargetStage.
        if (currentStageTID < targetStageTID)
        {
            StageController.MoveNextTargetStage(targetStageTID);
        }
        else
        {
            StageController.MovePrevTargetStage(targetStageTID);
        }

        yield return new WaitForSeconds(0.4f);
        // CurrentStageTID changes only after the 0.4 s wait, so during the transition and in the
        // BEFORE event the user still reports the old stage; the whole move takes about 0.7 s.
        GameApp.User.CurrentStageTID = targetStageTID;
        var afterArgs = new GameEventArgs();
        afterArgs.Add("PrevStageTID", currentStageTID);
        afterArgs.Add("StageTID", targetStageTID);
        SendEvent(GameEvent.GAME_STAGE_AFTER_CHANGED, afterArgs);
        DOTweenEx.FadeTo(Cargo, new TweenArg<float>(1f, null, 0f, 0.2f, Ease.OutQuad, 1, null));
        yield return new WaitForSeconds(0.2f);
        m_coroutine = null;
    }

    #endregion

    #region 퍼즐 북 등록

    /// <summary>
    /// An already opened stage is moved to if no move is running; a closed one is only opened and
    /// announced with GAME_NEW_STAGE_OPENED, without moving.
    /// </summary>
    private void MoveNextStageByPuzzleBook(int targetStageTID)
    {
        var playerStage = GameApp.User.FindPlayerStage(targetStageTID);
        if (playerStage == null)
        {
            return;
        }
        if (playerStage.IsOpened)
        {
            if (m_coroutine == null)
            {
                m_coroutine = StartCoroutine(CoMoveStage(targetStageTID));
            }
            return;
        }
        if (GameApp.User.IsClearTutorial())
        {
            //display ad
            Invoke(nameof(DisplayVideo), 0f);
            playerStage.IsOpened = true;
            var args = new GameEventArgs();
            args.Add("StageTID", targetStageTID);
            SendEvent(GameEvent.GAME_NEW_STAGE_OPENED, args);
            Log.Trace("신규 스테이지 개방 완료. - {0}", targetStageTID);
        }
        else
        {
            playerStage.IsOpened = true;
            var args = new GameEventArgs();
            args.Add("StageTID", targetStageTID);
            SendEvent(GameEvent.GAME_NEW_STAGE_OPENED, args);
            Log.Trace("신규 스테이지 개방 완료. - {0}", targetStageTID);
        }
    }

    private void DisplayVideo()
    {
        // The callback receives whether the video finished; only success grants an item.
        AdMobManager.ShowVideo(succeeded =>
        {
            if (succeeded)
            {
                // Reward results
                var items = new DropBoxItems();
                items.AddItem(new DropBoxItem(34, 1002, 1, 1));
                items.AddItem(new DropBoxItem(33, 1001, 1, 1));
                items.AddItem(new DropBoxItem(33, 1003, 1, 1));

                // RandomPick chooses one of the three entries; that ItemID is shown in the reward
                // popup, added once to the user and then saved.
                var item = items.RandomPick();
                ShopRewardPopup.Show(item.ItemID, 1);
                GameApp.User.AddItem(item.ItemID, 1);
                GameApp.SaveUserDataAsync(false);
                Lw.Trace("The ad was successfully played in the puzzle book.");
            }
            else
            {
                Lw.Warning("Failed to play commercial in puzzle book.");
            }
        });
    }

    #endregion

    #region 다이너마이트 관련

    /// <summary>
    /// maxHp is only logged; the damage depends on hero plus drill level alone.
    /// </summary>
    private float GetDynamiteDamage(long maxHp)
    {
        int userHeroLv = GameApp.User.Hero.Level;
        int userDrillLv = GameApp.User.Drill.Level;
        int userLv = userHeroLv + userDrillLv;
        // damage = 100 + (L - 1) * (10L)^1.13 with L = hero + drill level; hero 1 and drill 1 give
        // L = 2, 20^1.13 is about 29.5, so about 129.5, while L = 1 gives exactly 100.
        float damage =100f + (userLv - 1) * Mathf.Pow(userLv * 10, 1.13f);
        Lw.Debug("HeroLv :{0}, DrillLv : {1}, Dynamite Damage : {2}, maxHp {3}", userHeroLv, userDrillLv, damage, maxHp);
        return damage;
    }

    #endregion

    /// <summary>
    ///     블럭에 데미지를 줍니다.
    /// </summary>
    private PlayerOreBrick.SpawnOreData HitFocusedOre(float digPower)
    {
        // Returns null for event, obstacle and gas stages, or when nothing is focused; a returned
        // ore lets the caller play its hit effect at the ore's position.
        if (m_currentStage.IsEventStage())
        {
            Lw.Warning("Not implement exception.");
            return null;
        }
        if (m_currentStage.IsObstacleBrick)
        {
            return null;
        }
        if (m_currentStage.IsGasBrick)
        {
            return null;
        }
        // Once obstacle and gas bricks are excluded, the current brick is treated as a
        // PlayerOreBrick.
        var ore = m_currentStage.CurrentBrick as PlayerOreBrick;
        if (ore.TryGetFocusedOre(out PlayerOreBrick.SpawnOreData target))
        {
            ore.HitOre(target, digPower);
            return target;
        }
        return null;
    }

    /// <summary>
    /// 장애물 블럭에 데미지를 줍니다.
    /// </summary>
    private bool HitObstacleBrick(float digPower)
    {
        // Returns false when the brick is not an obstacle; callers use true to send their
        // obstacle-hit events.
        if (!m_currentStage.IsObstacleBrick)
            return false;

        var obstacleBrick = m_currentStage.CurrentBrick as PlayerObstacleBrick;

        // Damage is truncated to int and HP is clamped at zero: HP 50 hit by 73.9 becomes 50 - 73
        // = -23, stored as 0.
        long hp = System.Math.Max(0, obstacleBrick.CurrentHp - (int)digPower);
        obstacleBrick.CurrentHp = hp;
        // A destroyed obstacle finishes the stage on the last brick or advances to the next brick;
        // no hit effect plays then.
        if (obstacleBrick.CurrentHp <= 0)
        {
            if (m_currentStage.IsLastBrick())
            {
                Lw.Debug("스테이지 마지막 블럭 장애물 제거 완료");
                m_currentStage.SetDiggingComplete();
            }
            else
            {
                Lw.Debug("현재 블럭 장애물 제거 완료");
                m_currentStage.SetNextBrickIndex();
            }
        }
        else
        {
            // Remaining-HP ratio picks the effect position, e.g. 30 of 120 HP gives 0.25.
            float ratio = (float)obstacleBrick.CurrentHp / (float)obstacleBrick.MaxHp;
            Vector3 pos = m_touchFx.GetObstacleHitTarget(ratio);
            m_touchFx.PlayOreHitFx(pos);
        }
        return true;
    }

    /// <summary>
    /// 가스 블럭에 데미지를 줍니다.
    /// </summary>
    private void HitGasBrick(float digPower)
    {
        // Same truncate-and-clamp rule as obstacle bricks, but no hit effect and no return value.
        if (!m_currentStage.IsGasBrick)
            return;

        var gasBrick = m_currentStage.CurrentBrick as PlayerGasBrick;

        long hp = System.Math.Max(0, gasBrick.CurrentHp - (int)digPower);
        gasBrick.CurrentHp = hp;
        //player stage 가 다음으로 넘어가면 가스 브릭 형태가 아닌것으로 판단됨 => 다음 브릭 초기화
        if (gasBrick.CurrentHp <= 0)
        {
            if (m_currentStage.IsLastBrick())
            {
                Lw.Debug("스테이지 마지막 블럭 가스 제거 완료");
                m_currentStage.SetDiggingComplete();
            }
            else
            {
                Lw.Debug("현재 블럭 가스 제거 완료");
                m_currentStage.SetNextBrickIndex();
            }
        }
    }

    private void PlayHitSound()
    {
        //타격 사운드 재생
        var stageTID = GameApp.User.CurrentStageTID;
        var stageData = FindData<StageData>(stageTID);
        // GroundType 1, 2 and 3 map to dirt, stone and crystal hit sounds; any other value plays
        // nothing.
        switch (stageData.GroundType)
        {
            case 1:
                SendEvent(AudioEvent.HIT_DIRT);
                break;
            case 2:
                SendEvent(AudioEvent.HIT_STONE);
                break;
            case 3:
                SendEvent(AudioEvent.HIT_CRYSTAL);
                break;
        }
    }

    private bool IsTutorialStamina()
    {
        // True only while the tutorial is not cleared, a tutorial record exists, its phase
        // category is at most 7 and its lecture category is below 23; e.g. phase 5 and lecture 10
        // give true, phase 8 gives false. Callers then skip stamina changes.
        if (!GameApp.User.IsClearTutorial())
        {
            var tut = GameApp.User.GetCurrentPlayerTutorial();
            if (tut == null)
            {
                return false;
            }
            var phase = (int)tut.GetPhaseCategory();
            if (phase > 7)
            {
                return false;
            }
            var lecture = (int)tut.GetLectureCategory();
            if (lecture < 23)
            {
                return true;
            }
        }
        return false;
    }

    #region 스태미너 회복

    /// <summary>
    /// 기절 상태에 따른 스태미너 회복
    /// </summary>
    private void UpdateStamina()
    {
        // Passive recovery only happens while the hero is groggy.
        if (!GameApp.User.Hero.IsGroggy)
        {
            return;
        }

        // 튜토리얼은 무시
        if (!GameApp.User.IsClearTutorial())
        {
            // Without a tutorial record, or during the HERO_GROGGY_STATE_BEGAN lecture, no
            // recovery happens.
            PlayerTutorial tut = GameApp.User.GetCurrentPlayerTutorial();
            if (tut == null)
                return;

            var phase = tut.GetLectureCategory();
            if (phase == LectureCategory.HERO_GROGGY_STATE_BEGAN)
                return;
        }

        // Each call restores 10% of max stamina; a pet with GROGGY_HALF_TIME multiplies the ratio
        // by its parameter, so parameter 2 and max 100 give 20 per call.
        float recoverRatio = 0.1f;

        //펫 능력
        PlayerPet activePet = GameApp.User.GetActivePlayerPet();
        if (activePet != null && activePet.IsOwned && activePet.HasAbilityKind(PetAbilityKind.GROGGY_HALF_TIME))
        {
            int add = activePet.GetAbilityKindParams();
            if (add > 0)
            {
                recoverRatio *= add;
            }
        }

        float recoverPoint = GameApp.User.Hero.MaxStamina * recoverRatio;
        // Only the value before adding is checked, so this method does not cap the sum at
        // MaxStamina: 95 plus 20 is written as 115.
        if (GameApp.User.Hero.CurStamina < GameApp.User.Hero.MaxStamina)
        {
            GameApp.User.Hero.CurStamina += recoverPoint;
        }
    }

    private void OnTouchStart(Gesture g)
    {
        //터치 제한 체크
        if (g.touchCount > 3)
            return;

        if (m_isChangingBrick)
            return;
        // While groggy, a touch recovers stamina even if digging is complete; otherwise it damages
        // the current brick unless the stage is already dug out.
        if (GameApp.User.Hero.IsGroggy)
        {
            // 스테미너 회복 시키기
            PerformStaminaRecovery();
        }
        else
        {
            if (m_currentStage.IsDiggingComplete)
                return;
            // 하나의 블록 제거시키기
            PerformTouchHitBrick();
        }
    }

    private void PerformStaminaRecovery()
    {
        // During the early tutorial window, touches do not restore stamina.
        if (IsTutorialStamina())
        {
            return;
        }
        //기절 상태 (스태미너 회복)
        float recoverRatio = 0.02f;

        //펫 능력
        PlayerPet activePet = GameApp.User.GetActivePlayerPet();
        if (activePet != null && activePet.IsOwned)
        {
            int add = activePet.GetAbilityKindParamsIfExist(PetAbilityKind.GROGGY_HALF_TIME);
            if (add > 0)
            {
                recoverRatio *= add;
            }
        }

        if (m_appliedCandyPower)
        {
            recoverRatio *= 3f;
        }
        float recoverPoint = GameApp.User.Hero.MaxStamina * recoverRatio;
        if (GameApp.User.Hero.CurStamina < GameApp.User.Hero.MaxStamina)
        {
            GameApp.User.Hero.CurStamina += recoverPoint;
        }
    }

    #endregion

    #region 땅 캐기

    private void PerformTouchHitBrick()
    {
        // Touch damage = TouchPower times (100 + pet bonus) / 100, times 3 with candy: 10 with a
        // 20 bonus gives 12, and 36 with candy.
        float digPower = TouchPower;

        PlayerPet activePet = GameApp.User.GetActivePlayerPet();
        if (activePet != null && activePet.IsOwned)
        {
            int add = activePet.GetAbilityKindParamsIfExist(PetAbilityKind.TOUCH_DAMAGE_BONUS);
            if (add > 0)
            {
                digPower *= (add + 100) / 100f;
            }
        }
        //깜짝! 파워사탕 적용상태
        if (m_appliedCandyPower)
        {
            digPower *= 3;
        }

        // On an event stage with no coin spawned, a touch does nothing; touches never cost stamina
        // and pass a skin bonus of 1 to coins.
        if (m_currentStage.IsEventStage())
        {
            if (m_eventCoinManager.IsSpawned())
            {
                m_eventCoinManager.HitCoin(
                    new CoinHitParam { hitType = CoinHitType.TouchHit, usingPowerCandy = m_appliedCandyPower, passiveSkinDrillBonus = 1f }
                    );
            }
        }
        else if (m_currentStage.IsObstacleBrick)
        {
            //장애물 있는 블럭 체크
            HitObstacleBrick(digPower);
        }
        else if (m_currentStage.IsGasBrick)
        {
            //가스 블럭 체크
            HitGasBrick(digPower);
        }
        else if(m_rankCoinManager.IsSpawned())
        {
            m_rankCoinManager.HitCoin(
                new CoinHitParam { hitType = CoinHitType.TouchHit, usingPowerCandy = m_appliedCandyPower, passiveSkinDrillBonus = 1f }
                );
        }
        else
        {
            //광석 블럭 체크
            HitFocusedOre(digPower);
        }
    }

    #endregion

    #region 이벤트 핸들러

    private void SubscribeNormalGameEvents()
    {
        AddEventListener(GameEvent.GAME_ORE_MINED, HandleOreMinded);
        AddEventListener(GameEvent.GAME_BUY_PUZZLE_BOOK, HandleOpenNewStage);
        AddEventListener(GameEvent.GAME_ACTIVE_STAGE_CHANGED, HandleActiveStageChanged);
        AddEventListener(GameEvent.UI_PUZZLE_BOOK_CLOSED, HandlePuzzleBookClosed);
        AddEventListener(GameEvent.GAME_FAIL_GAS_BRICK, HandleFailGasBrick);
    }

    private void UnsubscribeNormalGameEvents()
    {
        RemoveEventListener(GameEvent.GAME_ORE_MINED);
        RemoveEventListener(GameEvent.GAME_BUY_PUZZLE_BOOK);
        RemoveEventListener(GameEvent.GAME_ACTIVE_STAGE_CHANGED);
        RemoveEventListener(GameEvent.UI_PUZZLE_BOOK_CLOSED);
        RemoveEventListener(GameEvent.GAME_FAIL_GAS_BRICK);
    }

    private void CreateEnvironmentFx()
    {
        // Removing the previous objects first keeps repeated calls on event enter and exit from
        // stacking effects.
        DestroyEnvironmentFx();

        // Effects are parented under the object tagged GameFx-Root, or under this GameRule when
        // none exists.
        var gameFxRoot = GameObject.FindGameObjectWithTag("GameFx-Root");
        if (gameFxRoot == null)
        {
            Lw.Warning("GameFx-Root Tag 오브젝트가 없어서 GameRule을 부모로 합니다.");
            gameFxRoot = gameObject;
        }

        // StageData is looked up by m_currentStage.TID, so on an event stage the event stage's
        // effects are built.
        var data = FindData<StageData>(m_currentStage.TID);
        if (data != null)
        {
            if (!string.IsNullOrEmpty(data.EnvFxBasic))
            {
                m_envFxBasic = ResourceManager.Instantiate(data.EnvFxBasic, gameFxRoot.transform);
                if (m_envFxBasic != null)
                {
                    m_envFxBasic.SetActive(false);
                }
            }

            if (!string.IsNullOrEmpty(data.EnvFxFever))
            {
                m_envFxFever = ResourceManager.Instantiate(data.EnvFxFever, gameFxRoot.transform);
                if (m_envFxFever != null)
                {
                    m_envFxFever.SetActive(false);
                }
            }
        }
    }

    private void SetActiveEnvironmentFx()
    {
        // At most one of the two effects is active: fever shows the fever effect, otherwise the
        // basic one.
        if (m_isFever)
        {
            if (m_envFxBasic != null)
            {
                m_envFxBasic.SetActive(false);
            }
            if (m_envFxFever != null)
            {
                m_envFxFever.SetActive(true);
            }
        }
        else
        {
            if (m_envFxBasic != null)
            {
                m_envFxBasic.SetActive(true);
            }
            if (m_envFxFever != null)
            {
                m_envFxFever.SetActive(false);
            }
        }
    }

    private void DestroyEnvironmentFx()
    {
        if (m_envFxBasic != null)
        {
            Destroy(m_envFxBasic.gameObject);
            m_envFxBasic = null;
        }

        if (m_envFxFever != null)
        {
            Destroy(m_envFxFever.gameObject);
            m_envFxFever = null;
        }
    }

    // 강제로 이벤트 스테이지에 진입합니다.
    private void HandleEnterEventStage(object sender, GameEventArgs e)
    {
        // Dropping the normal listeners first stops, among others, HandleActiveStageChanged from
        // overwriting m_currentStage with the normal stage while the event stage is active.
        UnsubscribeNormalGameEvents();

        m_currentStage = GameApp.User.CurrentEventStage;

        //환경 Fx
        CreateEnvironmentFx();
        SetActiveEnvironmentFx();
    }

    // 강제로 이벤트 스테이지에서 빠져나옵니다.
    private void HandleExitEventStage(object sender, GameEventArgs e)
    {
        // Restores the normal stage and builds its effects before the normal listeners come back.
        m_currentStage = GameApp.User.GetCurrentPlayerStage();

        //환경 Fx
        CreateEnvironmentFx();
        SetActiveEnvironmentFx();

        SubscribeNormalGameEvents();
    }

    private void HandleOreMinded(object sender, GameEventArgs e)
    {
        // The sender is expected to be the PlayerOreBrick that lost an ore; the brick counts as
        // mined only when every ore is gone.
        var ore = sender as PlayerOreBrick;

        if (ore.IsAllOreMine())
        {
            SendEvent(GameEvent.GAME_BRICK_MINED);

            if (m_currentStage.IsLastBrick())
            {
                Lw.Debug("스테이지 마지막 블럭 광석 캐기 완료");
                m_currentStage.SetDiggingComplete();
            }
            else
            {
                Lw.Debug("현재 블럭 광석 캐기 완료");
                m_currentStage.SetNextBrickIndex();
            }
        }
    }

    /// <summary>
    /// Moves only when the bought stage is open, and then through MoveNextStage, which targets
    /// current TID plus one and still needs nine puzzle pieces.
    /// </summary>
    private void HandleOpenNewStage(object sender, GameEventArgs e)
    {
        var openStageTID = e.GetValue<int>("StageTID");
        var openStage = GameApp.User.FindPlayerStage(openStageTID);
        if (openStage.IsOpened)
        {
            MoveNextStage();
        }
        else
        {
            Lw.Warning("Stage({0}) not opened.", openStageTID);
        }
    }

    private void HandleSpineUnitGroundHit(object sender, GameEventArgs e)
    {
        // Ground hits are ignored once the stage is dug out or while the brick is changing.
        if (m_currentStage.IsDiggingComplete)
        {
            return;
        }

        if (m_isChangingBrick)
        {
            return;
        }

        //드릴 데미지 적용
        var drill = GameApp.User.Drill;
        // Drill damage = DigPower of the drill's level, times (100 + pet bonus) / 100, times 3
        // with candy, times the skin bonus: 50 with a 10 bonus gives 55, 165 with candy, 198 with
        // skin bonus 1.2.
        var tid = TypeID.MakeDrillLevelTID(drill.Level);
        var level = FindData<DrillLevelData>(tid);
        float digPower = level.DigPower;
        PlayerPet activePet = GameApp.User.GetActivePlayerPet();
        if (activePet != null && activePet.IsOwned)
        {
            int add = activePet.GetAbilityKindParamsIfExist(PetAbilityKind.DRILL_DAMAGE_BONUS);
            if (add > 0)
            {
                digPower *= (add + 100) / 100f;
            }
        }

        //깜짝 파워사탕 적용상태
        if (m_appliedCandyPower)
        {
            digPower *= 3;
        }
        //히어로 스킨 장착 힘보정
        float passiveSkinDrillBonus = GameApp.User.Hero.GetSkinPassiveDrillPowerUp();
        digPower *= passiveSkinDrillBonus;

        // The hit sound plays before the target is chosen, so it also plays when no coin is
        // spawned on an event stage.
        PlayHitSound();

        //이벤트 스테이지인가?
        //블록 캐기 체크
        if (m_currentStage.IsEventStage())
        {
            if (m_eventCoinManager.IsSpawned())
            {
                m_eventCoinManager.HitCoin(
                    new CoinHitParam { hitType = CoinHitType.HeroHit, usingPowerCandy = m_appliedCandyPower, passiveSkinDrillBonus = passiveSkinDrillBonus }
                );
                m_touchFx.PlayCoinHitFx(m_eventCoinManager.GetCoinPos());
            }
        }
        //장애물 있는 블럭 체크
        else if (m_currentStage.IsObstacleBrick)
        {
            if (HitObstacleBrick(digPower))
            {
                SendEvent(GameEvent.GAME_BRICK_OBSTACLE_HIT_DRILL);
            }
        }
        //가스 블럭 체크
        else if (m_currentStage.IsGasBrick)
        {
            HitGasBrick(digPower);
        }
        //랭킹 드롭 체크
        else if (m_rankCoinManager.IsSpawned())
        {
            m_rankCoinManager.HitCoin(
                new CoinHitParam { hitType = CoinHitType.HeroHit, usingPowerCandy = m_appliedCandyPower, passiveSkinDrillBonus = passiveSkinDrillBonus }
                );
            m_touchFx.PlayCoinHitFx(m_rankCoinManager.GetCoinPos());
        }
        else
        {
            // 광석 블럭 체크
            // 포커싱 되어있는 오브젝트에 부착.
            PlayerOreBrick.SpawnOreData ore = HitFocusedOre(digPower);
            if (ore != null)
            {
                m_touchFx.PlayOreHitFx(ore.Position);
            }
        }
        //스테미너 낮추기
        if (!m_isFever)
        {
            if (!IsTutorialStamina())
                GameApp.User.Hero.CurStamina -= 1f;
        }
    }

    /// <summary>
    ///     플레이어 스테이지가 변경됐습니다.
    /// </summary>
    private void HandleActiveStageChanged(object sender, GameEventArgs e)
    {
        m_currentStage = GameApp.User.GetCurrentPlayerStage();
    }

    /// <summary>
    ///     히어로의 레벨이 변경됐습니다.
    /// </summary>
    private void HandleHeroLevelChanged(object sender, GameEventArgs e)
    {
        var level = GameApp.User.Hero.LevelTID;
        var data = FindData<HeroData>(level);
        TouchPower = data.TouchDamage;
    }

    /// <summary>
    ///     퍼즐 스토어를 이용한 스테이지 광고 시청 완료
    /// </summary>
    private void HandlePuzzleBookClosed(object sender, GameEventArgs e)
    {
        var puzzleBook = sender as DlgPuzzleBook;
        // Only a Yes result moves or opens the stage given in the event's StageTID.
        if (puzzleBook.Result == EzDialog.DialogResult.Yes)
        {
            int stageTID = (int)e["StageTID"];
            MoveNextStageByPuzzleBook(stageTID);
        }
    }

    private void HandleTryPrevStage(object sender, GameEventArgs e)
    {
        // Works from the user's CurrentStageTID; a missing or closed previous stage is silently
        // ignored, and CoMoveStage still refuses on an event stage.
        int prevStageTID = GameApp.User.CurrentStageTID - 1;
        var prev = GameApp.User.FindPlayerStage(prevStageTID);
        if (prev == null)
        {
            return;
        }
        if (prev.IsOpened)
        {
            if (m_coroutine == null)
            {
                m_coroutine = StartCoroutine(CoMoveStage(prevStageTID));
            }
        }
    }

    private void HandleTryNextStage(object sender, GameEventArgs e)
    {
        // An open next stage is moved to; a closed one is opened and announced without moving, so
        // a second press moves. No puzzle-piece check applies here.
        int nextStageTID = GameApp.User.CurrentStageTID + 1;
        var next = GameApp.User.FindPlayerStage(nextStageTID);
        if (next == null)
        {
            return;
        }
        if (next.IsOpened)
        {
            if (m_coroutine == null)
            {
                m_coroutine = StartCoroutine(CoMoveStage(nextStageTID));
            }
        }
        else
        {
            next.IsOpened = true;
            var args = new GameEventArgs();
            args.Add("StageTID", nextStageTID);
            SendEvent(GameEvent.GAME_NEW_STAGE_OPENED, args);
            Log.Trace("신규 스테이지 개방 완료. - {0}", nextStageTID);
        }
    }

    private void HandleGasLayerAdShown(object sender, GameEventArgs e)
    {
        if (m_currentStage.IsGasBrick)
        {
            var gasBrick = m_currentStage.CurrentBrick as PlayerGasBrick;
            // The ad removes half of the brick's max HP, truncated: MaxHp 201 gives 100.5, applied
            // as 100.
            float digPower = gasBrick.MaxHp * 0.5f;
            HitGasBrick(digPower);
        }
        else
        {
            Log.Error("너무 이른 타이밍에 GAS_LAYER_AD_SHOWN 이벤트가 발송 됨");
        }
    }

    private void HandleUseDynamite(object sender, GameEventArgs e)
    {
        // Dynamite costs no stamina; on an event stage it mines every event coin, on gas and
        // obstacle bricks it deals the level-based damage.
        if (m_currentStage.IsEventStage())
        {
            m_eventCoinManager.MiningAll();
        }
        else if (m_currentStage.IsGasBrick)
        {
            var gasBrick = m_currentStage.CurrentBrick as PlayerGasBrick;
            float digPower = GetDynamiteDamage(gasBrick.MaxHp);
            HitGasBrick(digPower);
        }
        else if (m_currentStage.IsObstacleBrick)
        {
            var obstacleBrick = m_currentStage.CurrentBrick as PlayerObstacleBrick;
            float digPower = GetDynamiteDamage(obstacleBrick.MaxHp);
            if (HitObstacleBrick(digPower))
            {
                SendEvent(GameEvent.GAME_BRICK_OBSTACLE_HIT_DYNAMITE);
            }
        }
        else
        {
            // On ore bricks the ranking coin is mined and every visible ore is hit by exactly its
            // current HP, bringing each to zero.
            m_rankCoinManager.MiningRankingCoin(true);

            var ore = m_currentStage.CurrentBrick as PlayerOreBrick;
            var aliveOres = ore.GetVisibleOres();
            // 광맥이 보이는 광석은 모두 체력을 0인 상태로 만듭니다.
            for (int i = 0; i < aliveOres.Length; i++)
            {
                ore.HitOre(aliveOres[i], aliveOres[i].CurrentHp);
            }
        }
    }

    //가스 블럭부수기 실패
    private void HandleFailGasBrick(object sender, GameEventArgs e)
    {
        // A failed gas brick steps the stage back via SetGasPrevBrickIndex before the notice is
        // shown.
        m_currentStage.SetGasPrevBrickIndex();
        GameNotice.Show(Localization.Get("SYS_ERR_GAS_FAIL"), 2.3f);
    }
    #endregion
}
