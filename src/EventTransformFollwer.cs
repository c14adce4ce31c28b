/*
 * Mirrors another transform's local position, scale and rotation while following is switched on. A
 * start event turns following on and an end event turns it off. AddEvent resolves each name and
 * registers a lambda that flips the shared m_follow flag. FixedUpdate copies the values on each
 * physics step while the flag is set.
 */
using UnityEngine;
using System;
using DorroNo;

public class EventTransformFollwer : XBehaviour
{
    public string startEventName = "UNDEFINDED";
    public string endEventName = "UNDEFINDED";

    private bool m_follow = false;
    public Transform followingTransfrom;

    protected override void OnInit()
    {
        // If start and end resolve to the same event, both lambdas run on it and the one
        // registered later decides the flag.
        AddEvent(startEventName, (s, e) =>
        {
            m_follow = true;
        });

        AddEvent(endEventName, (s, e) =>
        {
            m_follow = false;
        });
    }

    protected void FixedUpdate()
    {
        if (m_follow)
        {
            // Local values are copied, so this object lines up with the target in world space only
            // when both share the same parent space. followingTransfrom must be assigned before
            // the start event arrives.
            transform.localPosition = followingTransfrom.localPosition;
            transform.localScale = followingTransfrom.localScale;
            transform.localRotation = followingTransfrom.localRotation;
        }
    }

    private void AddEvent(string eventName, UnityEngine.Events.UnityAction<object, GameEventArgs> handleEvent)
    {
        if (eventName != EventIDs.UNDEFINDED.ToString())
        {
            // The last argument makes the match case-insensitive.
            var eventTypeByString = Enum.Parse(typeof(EventIDs), eventName, true);
            if (eventTypeByString != null)
            {
                EventIDs eventID = (EventIDs)eventTypeByString;
                AddEventListener((int)eventID, handleEvent);
            }
            else
            {
                Lw.Warning("Unknown EventIDs field - {0}", eventName);
            }
        }
        else
        {
            Lw.Warning("EventName not set.");
        }
    }
}
