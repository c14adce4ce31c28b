/*
 * Sends one configured game event, either when clicked or when Send is called. The event name
 * string is authoritative. OnInit parses it into MessageID and warns when the serialized MessageID
 * disagrees. Send attaches an optional Parameters string as the only argument.
 */
using System;
using DataModel;
using DorroNo;
using UnityEngine;
using UnityEngine.Events;

public class EventSender : XBehaviour
{
    public enum Trigger
    {
        None,
        OnClick,
    }

    [Sirenix.OdinInspector.ReadOnly]
    public EventIDs MessageID = EventIDs.UNDEFINDED;
    public Trigger trigger;
    public string EventId;
    public string Parameters;

    /// <summary>
    /// 초기화하면서 MessageID와 EventID 가 일치 하는지 검출한다.
    /// </summary>
    protected override void OnInit()
    {
        if (!string.IsNullOrEmpty(EventId))
        {
            // Throws for a name that is not an EventIDs member.
            EventIDs id = (EventIDs)Enum.Parse(typeof(EventIDs), EventId);

            if (MessageID != id)
            {
                Log.Warning("{0}\n EventSender - 저장된 아이디와 문자열 값이 맞지 않습니다. 프리팹 저장 상태등을 체크하세요.\n {1} : {2}", this.GetHierarchyPath(), MessageID, id);
            }
            // MessageID is overwritten even after a mismatch, so the string value decides which
            // event is sent.
            MessageID = id;
        }
        else
        {
            Log.Warning("{0}\n EventSender - 저장된 아이디에 대한 문자열이 설정 되지 않았습니다. 인스펙터에서 한번 체크하면 자동으로 기입됩니다.\n {1}", this.GetHierarchyPath(), MessageID);
        }
    }

    protected void OnClick()
    {
        if (trigger == Trigger.OnClick)
        {
            Send();
        }
    }

    public void Send()
    {
        // With no Parameters, the event is sent without arguments; otherwise the string goes under
        // the key "Parameters".
        if (string.IsNullOrEmpty(Parameters))
        {
            SendEvent((int)MessageID);
        }
        else
        {
            GameEventArgs args = new GameEventArgs();
            args.Add("Parameters", Parameters);

            SendEvent((int)MessageID, args);
        }
    }

    public void SendWith(GameEventArgs param)
    {
        // The caller's args are forwarded as given, and the Parameters field is ignored.
        SendEvent((int)MessageID, param);
    }
}
