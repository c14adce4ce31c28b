/*
 * Drives a land's Spine states from game events: Stage once started, Fever when fever begins, and
 * the base's ReturnToIdleState when fever ends. The isEventLand flag makes entering and leaving
 * the event stage mirror each other. On entry an event land restores Fever or Idle while a regular
 * land returns to idle, and on exit the two swap roles.
 */
using DorroNo;
using DataModel;
using Spine;

public class LandStateMachine : SpineStateMachine
{
    public override string InitialIdleStateName
    {
        get { return EnumLandtate.Idle.ToString(); }
    }

    public bool isEventLand = false;

    /// <summary>
    /// Set and cleared only by the fever events, and read whenever a land becomes active again so
    /// it can pick Fever over Idle.
    /// </summary>
    bool m_fever = false;

    protected override void OnInit(IFiniteStateRegistrar registrar)
    {
        registrar.Rigster(typeof(EnumLandtate));

        AddEventListener(EV.FeverBegan, FFeverBegan); 
        AddEventListener(EV.FeverEnded, FFeverEnded);

        AddEventListener(EV.Event_Landrobotone_Enter, HandleEnterEventStage);
        AddEventListener(EV.Event_Landrobotone_Exit, HandleExitEventStage);

        AddEventListener(EV.CellChangeStateFromCurrentStage, FCellChangeStateFromCurrentStage);
    }

    void FFeverBegan(object sender, GameEventArgs e)
    {
        m_fever = true;
        ChangeState<EnumLandtate>(EnumLandtate.Fever);
    }

    void FFeverEnded(object sender, GameEventArgs e)
    {
        m_fever = false;
        
        ReturnToIdleState();
    }

    void HandleEnterEventStage(object sender, GameEventArgs e)
    {
        if (isEventLand == true)
        {
            ChangeState<EnumLandtate>(m_fever ? EnumLandtate.Fever : EnumLandtate.Idle);
        }
        else
        {
            ReturnToIdleState();
        }            
    }

    void HandleExitEventStage(object sender, GameEventArgs e)
    {
        if(isEventLand == true)
        {
            ReturnToIdleState();
        }            
        else
        {
            ChangeState<EnumLandtate>(m_fever ? EnumLandtate.Fever : EnumLandtate.Idle);
        }                    
    }

    void FCellChangeStateFromCurrentStage(object sender, GameEventArgs e)
    {

        // Cell changes refresh only a regular land; an event land keeps its current state.
        if (isEventLand == false)
        {
            ChangeState<EnumLandtate>(m_fever ? EnumLandtate.Fever : EnumLandtate.Idle);
        }
    }

    protected override void OnStarted()
    {
        base.OnStarted();

        ChangeState<EnumLandtate>(EnumLandtate.Stage);
    }

    protected override void OnSpineEvent(string key, string value)
    {

    }

    protected override void OnStateChanged(string stateName)
    {
        base.OnStateChanged(stateName);
    }
}
