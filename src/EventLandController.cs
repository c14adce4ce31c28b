/*
 * Draws the land of an event stage: a top image, decoration, and a brick that is swapped with an
 * animation as digging moves to the next brick index. SetDataSource loads the stage and shows its
 * first brick on brickUp. After OnEnterEventStage, each brick index change runs ProgressNextBrick,
 * which sets up the new brick on brickDown and animates it in. When that animation ends, the brick
 * is copied onto brickUp and brickDown is unloaded. Gas effects are played or stopped to match the
 * current brick type.
 */
using UnityEngine;
using DG.Tweening;
using DorroNo;
using DataModel;
using System;

public class EventLandController : XBehaviour
{
    // variables and properties
    public LandBrick brickDown;
    public LandBrick brickUp;
    public LandDeco deco;
    public UI2DSprite top;

    private PlayerStage m_currentStage;
    private StageData m_stageData;

    /// <summary>
    /// Resting position of brickDown; its entry tween starts from y -568 and ends here.
    /// </summary>
    private Vector3 m_brickDownEndedPosition;

    protected override void OnInit()
    {
        AddEventListener(GameEventId.OnEnterEventStage, HandleEnterEventStage);
        AddEventListener(GameEventId.OnExitEventStage, HandleExitEventStage);

        m_brickDownEndedPosition = new Vector3(-2f, -166f, 0f);
    }

    protected override void OnRelease()
    {
    }

    public void SetDataSource(int stageTID)
    {
        var watch = DorroNo.Profiler.Start("Load Event Land");

        FieldInitialize();

        m_stageData = FindData<StageData>(stageTID);

        // With no stage data, effects are stopped and the images unloaded, leaving the view empty.
        if(m_stageData == null)
        {
            ComponentEx.StopFx(this);
            Unload();
            return;
        }

        m_currentStage = GameApp.User.CurrentEventStage;
        top.sprite2D = ResourceManager.LoadSprite(m_stageData.LandImageName);
        deco.SetDataSource(m_stageData);

        // The first brick shown is read at index 0, while TryActiveBrickFx reads the stage's
        // current brick index.
        BrickData data = m_stageData.GetBrickInfo(0);
        if( null != data )
            SetBrickData(brickUp, data);

        TryActiveBrickFx();

        watch.StopAndReport();
    }

    public void Unload()
    {
        UnloadTexture(top);
        brickUp  .UnloadSprites();
        brickDown.UnloadSprites();
    }

    private void FieldInitialize()
    {
        m_stageData     = null;
        m_currentStage  = null;
    }

    private void ProgressNextBrick()
    {
        // This event is sent before the animation starts, and DynamiteController disables its
        // button on it. OnEventBrickChanged is sent once the move tween completes.
        SendEvent(GameEventId.OnEventStageBrickNext);

        int index = m_currentStage.CurrentBrick.Index;
        BrickData brickData = m_stageData.GetBrickInfo(index);
        SetBrickData(brickDown, brickData);

        brickDown.transform.localPosition = m_brickDownEndedPosition;
        // From() makes these tweens run from the given values to the ones just set: y from -568 up
        // to -166, and scale from 0.25 up to 1, each over 0.5 seconds.
        brickDown.transform.DOLocalMoveY(-568, 0.5f).SetEase(Ease.OutBounce)
            .From().OnComplete(() => SendEvent(GameEventId.OnEventBrickChanged));

        brickDown.transform.localScale = Vector3.one;
        brickDown.transform.DOScale(0.25f, 0.5f).SetEase(Ease.OutCubic).From();

        brickDown.SetAlpha(0f);
        brickDown.FadeIn(0.4f, Ease.Linear);

		brickUp.SetAlpha(1f);
        // Once brickUp has faded, it takes the new brick's data and full alpha, so it replaces
        // brickDown, whose sprites are then unloaded.
        brickUp.FadeOut(0.3f, 0.2f, Ease.Linear, () =>
        {
            SetBrickData(brickUp, brickData);
            brickUp.SetAlpha(1f);
            brickDown.UnloadSprites();
            TryActiveBrickFx();
        });
    }

    private void SetBrickData(LandBrick brick, BrickData data)
    {
        switch (data.BrickType)
        {
            case (int)BrickType.ORE:
                brick.SetActiveObstacle(false);
                brick.SetActiveGasDeco(false);
                break;
            case (int)BrickType.OBSTACLE:
                brick.SetActiveGasDeco(false);
                brick.SetActiveObstacle(true);
                brick.SetObstacleSprite(data.ImageIndex);
                break;
            case (int)BrickType.GAS:
                brick.SetActiveObstacle(false);
                brick.SetActiveGasDeco(true);
                brick.SetGasDecoSprite();
                break;
            case (int)BrickType.GAS_PREV:
                brick.SetActiveObstacle(false);
                brick.SetGasSprite(data.ImageIndex);
                brick.SetActiveGasDeco(false);
                break;
        }

        // GAS_PREV bricks show only the gas sprite; every other type, including any not listed
        // above, gets the brick sprite at its ImageIndex.
        if (data.BrickType != (int)BrickType.GAS_PREV)
            brick.SetBrickSprite(data.ImageIndex);
    }

    // 주의 : UI_BE인 경우에만 unload
    private void UnloadTexture(UI2DSprite target)
    {
        // Only when a sprite is set does this clear the reference and ask Unity to free unused
        // assets, which releases the texture if nothing else refers to it.
        if (target.sprite2D != null)
        {
            target.sprite2D = null;
            Resources.UnloadUnusedAssets();
        }
    }

    private void TryActiveBrickFx()
    {
        if( null == m_stageData )
        {
            return;
        }

        BrickData brickData = m_stageData.GetBrickInfo(m_currentStage.CurrentBrick.Index);
        if (brickData.BrickType == (int)BrickType.GAS)
        {
            // The tag check keeps an effect that is already playing from restarting on every
            // brick; non-gas bricks stop all effects.
            if (!ComponentEx.IsPlayFx(this, "prev_gas"))
                ComponentEx.PlayFx(this, "fx_gas_eff_s", "prev_gas");
        }
        else if (brickData.BrickType == (int)BrickType.GAS_PREV)
        {
            if (!ComponentEx.IsPlayFx(this, "gas"))
                ComponentEx.PlayFx(this, "fx_gas_eff", "gas");
        }
        else
            ComponentEx.StopFx(this);
    }

    /// <summary>
    /// Brick index changes are followed only between entering and leaving an event stage.
    /// </summary>
    private void HandleEnterEventStage(object sender, GameEventArgs e)
    {
        AddEventListener(GameEventId.OnBrickIndexChanged, HandleBrickIndexChanged);
    }

    private void HandleExitEventStage(object sender, GameEventArgs e)
    {
        RemoveEventListener(GameEventId.OnBrickIndexChanged);
    }

    private void HandleBrickIndexChanged(object sender, GameEventArgs e)
    {
        ProgressNextBrick();
    }
}
