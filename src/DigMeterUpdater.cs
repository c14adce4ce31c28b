/*
 * Shows the current stage's dig depth in a label and animates it toward the new depth whenever the
 * brick changes. m_displayMeter holds the value on screen, separate from the stage's real depth. A
 * DOTween tween tagged with this component's instance ID moves that value over 0.7 seconds and
 * redraws the label on every step. Switching stages or finishing the dig kills that tween, so the
 * label jumps straight to the final value.
 */
using UnityEngine;
using DG.Tweening;
using DorroNo;
using DataModel;

public class DigMeterUpdater : XBehaviour
{
    public UILabel Label;

    private PlayerStage m_currentStage;
    private float m_displayMeter;
    private int m_tweenID;

    protected override void OnInit()
    {
        m_currentStage = GameApp.User.GetCurrentPlayerStage();
        m_displayMeter = m_currentStage.CurrentDepth;
        DisplayActiveStageDigMeter();
        // The instance ID serves as a per-object tween ID, so each Kill stops only this
        // component's tween.
        m_tweenID = GetInstanceID();
    }

    void Start()
    {
        AddEventListener(GameEventId.OnActiveStageChanged, HandleActiveStageChanged);
        AddEventListener(GameEventId.OnBrickIndexChanged, HandleBrickChanged);
        AddEventListener(GameEventId.OnStageDiggingComplete, HandleStageDiggingComplete);
    }

    protected override void OnRelease()
    {
        DG.Tweening.DOTween.Kill(GetInstanceID());
    }

    private void DisplayActiveStageDigMeter()
    {
        if (m_currentStage == null)
            return;

        if(GameApp.User.IsStageDiggingComplete())
        {
            Label.text = "MAX";
            return;
        }
        
        // Precision drops as the value grows: 56.789 shows "56.79 m", 345.67 shows "345.7 m" and
        // 12345 shows "12.35 km".
        if (m_displayMeter < 100)
        {
            Label.text = string.Format("{0:0.00} m", m_displayMeter);
        }
        else if (m_displayMeter < 1000)
        {
            Label.text = string.Format("{0:0.0} m", m_displayMeter);
        }
        else if (m_displayMeter < 100000)
        {
            float displayKilo = m_displayMeter * 0.001f;
            Label.text = string.Format("{0:0.00} km", displayKilo);
        }
        else
        {
            float displayKilo = m_displayMeter * 0.001f;
            Label.text = string.Format("{0:0.00} km", displayKilo);
        }
    }

    private void HandleActiveStageChanged(object sender, GameEventArgs e)
    {
        int stageTID = e.GetValue<int>("StageTID");
        m_currentStage = GameApp.User.FindPlayerStage(stageTID);

        m_displayMeter = m_currentStage.CurrentDepth;
        DG.Tweening.DOTween.Kill(m_tweenID);
        DisplayActiveStageDigMeter();
    }

    private void HandleBrickChanged(object sender, GameEventArgs e)
    {
        PlayTweenDisplayMeter();
    }

    private void PlayTweenDisplayMeter()
    {
        // No tween runs when the shown value already matches the depth. Otherwise the running
        // tween is killed, so the new one starts from the value currently displayed.
        if (Mathf.Approximately(m_displayMeter, m_currentStage.CurrentDepth))
            return;

        float fromMeter = m_displayMeter;
        float toMeter = m_currentStage.CurrentDepth;
        DG.Tweening.DOTween.Kill(this.m_tweenID);
        DG.Tweening.Core.DOSetter<float> setter = delegate(float x)
        {
            m_displayMeter = x;
            DisplayActiveStageDigMeter();
        };
        DG.Tweening.DOTween.To(setter, fromMeter, toMeter, 0.7f).SetId(this.m_tweenID);
    }

    private void HandleStageDiggingComplete(object sender, GameEventArgs e)
    {
        DG.Tweening.DOTween.Kill(this.m_tweenID);
        DisplayActiveStageDigMeter();
        
        // Puzzle pieces are added one call at a time until the stage reports a full count.
        while(m_currentStage.HasFullPuzzlePieceCount() == false)
        {
            m_currentStage.AddOwningPuzzlePieces();
        }
    }
}
