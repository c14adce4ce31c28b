/*
 * Shakes this transform's position when a named game event fires, first relaying a second
 * configured event. OnInit resolves eventName and registers HandleEvent. The handler sends
 * startEventName and shakes only if that send happened.
 */
using System;
using DorroNo;
using DG.Tweening;

public class EventTiltController : XBehaviour
{
    public string eventName = "UNDEFINDED";
    public string startEventName = "UNDEFINDED";
    public string endEventName = "UNDEFINDED";
    public float duration = 0.5f;
    public float strength = 1.0f;

    protected override void OnInit()
    {
        if (eventName != EventIDs.UNDEFINDED.ToString())
        {
            var eventTypeByString = Enum.Parse(typeof(EventIDs), eventName, true);
            if (eventTypeByString != null)
            {
                EventIDs eventID = (EventIDs)eventTypeByString;
                AddEventListener((int)eventID, HandleEvent);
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

    private bool SendEventByName(string eventName)
    {
        if(eventName != EventIDs.UNDEFINDED.ToString())
        {
            // The third argument makes the match case-insensitive.
            var eventTypeByString = Enum.Parse(typeof(EventIDs), eventName, true);
            if (eventTypeByString != null)
            {
                EventIDs eventID = (EventIDs)eventTypeByString;
                SendEvent((int)eventID);
                return true;
            }
        }

        return false;
    }

    private void HandleEvent(object sender, GameEventArgs e)
    {
        // With startEventName left as the placeholder nothing is sent, and the shake is skipped as
        // well.
        if (!SendEventByName(startEventName))
        {
            return;
        }

        // Shakes for duration seconds at strength, with vibrato 10 and randomness 90. The last
        // argument passed is true.
        transform.DOShakePosition(duration, strength, 10, 90, false, true);
    }
}
