/*
 * Plays a clip when one named game event fires. OnInit parses EventName case-insensitively and
 * registers HandleEvent. The handler checks that a clip exists and the sound-effect mute
 * preference before playing at the configured volume and pitch.
 */
using System;
using DataModel;
using DorroNo;
using UnityEngine;
using UnityEngine.Events;

public class EventSoundPlayer : XBehaviour
{
    public AudioClip Clip;
    [Range(0, 1)]
    public float Volume = 1f;
    [Range(-3, 3)]
    public float Pitch = 1;
    public string EventName = "UNDEFINDED";

    protected override void OnInit()
    {
        // This check is case-sensitive while the parse below ignores case. A name that is still
        // the default placeholder only logs a warning and registers nothing.
        if (EventName != EventIDs.UNDEFINDED.ToString())
        {
            var eventTypeByString = System.Enum.Parse(typeof(EventIDs), EventName, true);
            if (eventTypeByString != null)
            {
                EventIDs eventID = (EventIDs)eventTypeByString;
                AddEventListener((int)eventID, HandleEvent);
            }
            else
            {
                Lw.Warning("Unknown EventIDs field - {0}", EventName);
            }
        }
        else
        {
            Lw.Warning("EventName not set.");
        }
    }

    private void HandleEvent(object sender, GameEventArgs e)
    {
        if (Clip == null)
        {
            return;
        }

        // A missing key means not muted. Any stored value above 0 mutes, so 1 mutes and 0 plays.
        if (PlayerPrefs.HasKey("MuteSoundEffect"))
        {
            int muteSFX = PlayerPrefs.GetInt("MuteSoundEffect", 0);
            if (muteSFX > 0)
            {
                return;
            }
        }

        PlaySound(Clip, Volume, Pitch);
    }
}
