/*
 * Plays Animator states in response to game events. Each TransitionDef pairs an EventIDs member
 * name with a state name. On enable, in play mode, one listener per resolvable name is registered
 * with the shared EventService; on disable, every listener owned by this component is removed. An
 * incoming event ID is turned back into its enum name, and the first transition with that name
 * picks the state to play.
 */
using DorroNo;
using UnityEngine;
using UnityEngine.Events;
using Sirenix.OdinInspector;

[ExecuteInEditMode]
public class EventAnimtor : MonoBehaviour 
{
    [System.Serializable]
    public class TransitionDef
    {
        [LabelText("Event")]
		public string eventName;

        [LabelText("State")]
		public string stateName;

        // Debugging
        [Button( "Send Test" )]
        void TestSend()
        {
            // Only sends in play mode, because in edit mode no listeners are registered.
            if( !Application.isPlaying ) { return; }
            if( false == string.IsNullOrEmpty( eventName ) )
            {
                EventIDs id = ConvertToEventID( eventName );
                DorroNo.ServiceBase<EventService>.Instance.SendEvent( null, (int)id );
            }
        }
	}

    // 애니메이션 파라미터
    public Animator animator;

    // 바인딩할 이벤트들.
    public TransitionDef[] transitions;

    // enum타입 EventIDs에 들어있는 문자열값으로 이벤트 아이디 가져오기
    static public EventIDs ConvertToEventID(string eventName)
    {
        // Enum.TryParse returns false on an unknown or empty name, so a misspelled event
        // name falls back to UNDEFINDED.
        EventIDs retEvent;
        // The single-argument TryParse is case-sensitive, so eventName must match the enum
        // member's casing.
        if (!System.Enum.TryParse(eventName, out retEvent))
        {
            Log.Warning("이벤트 아이디를 찾을 수 없습니다. {0}", eventName);
            return EventIDs.UNDEFINDED;
        }
        return retEvent;
    }

    protected void Awake()
    {
        // Replaces any Animator assigned in the inspector. If the GameObject has none, this is
        // null and HandleEvent plays nothing.
        animator = GetComponent<Animator>();
    }

    protected void OnEnable()
    {
        if (!Application.isPlaying)
        {
            return;
        }

        // Two entries with the same eventName register two listeners. Both then play the first
        // matching state.
        for (int i = 0; i < transitions.Length; ++i)
        {
            TransitionDef item = transitions[i];
            EventIDs eventID = ConvertToEventID(item.eventName);

            if (eventID != EventIDs.UNDEFINDED)
            {
                EventListener listener = new EventListener(this, (int)eventID, HandleEvent);
                DorroNo.ServiceBase<EventService>.Instance.AddListener(listener);
            }
        }
    }

    protected void OnDisable()
    {
        if (!Application.isPlaying)
        {
            return;
        }

        // Removes all listeners keyed to this component at once, so no per-event bookkeeping is
        // kept.
        DorroNo.ServiceBase<EventService>.Instance.RemoveListener(this);
    }

    private TransitionDef FindTransitionFromEventName(string eventName)
    {
        for (int i = 0; i < transitions.Length; ++i)
        {
            // Ordinal string comparison, so the first entry whose name equals the enum's ToString
            // text wins.
            if (transitions[i].eventName == eventName)
            {
                return transitions[i];
            }
        }
        return null;
    }

    private void HandleEvent(object sender, GameEventArgs e)
    {
        EventIDs eventEnum = (EventIDs)e.EventID;
        var transition = FindTransitionFromEventName(eventEnum.ToString());

        if (animator != null && transition != null)
        {
            animator.Play(transition.stateName);
        }
    }
}
