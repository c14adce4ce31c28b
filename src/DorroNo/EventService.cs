/*
 * Routes game events by integer ID to registered callbacks, either at once or after a delay
 * counted down in Update. Listeners are kept in one list per event ID, and every SendEvent
 * overload ends in Dispatch, which calls the listeners in that list in the order they were added.
 * Delayed events wait in a queue until Update has subtracted enough frame time to bring their
 * delay to zero or below. Initialize must run before listeners are added, since it creates both
 * collections.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace DorroNo
{
    /// <summary>
    /// Pairs a callback with the component that owns it, so RemoveListener(target) can drop all of
    /// that component's callbacks at once; ID is a fresh SID per listener and EventService does not
    /// read it.
    /// </summary>
    public class EventListener
    {
        public EventListener(MonoBehaviour target, int eventID, UnityAction<object, GameEventArgs> listener)
        {
            this.Target = target;
            this.ID = SID.Generate();
            this.EventID = eventID;
            this.Listener = listener;
        }

        public int EventID { get; private set; }
        public UnityAction<object, GameEventArgs> Listener { get; set; }
        public SID ID { get; private set; }
        public MonoBehaviour Target { get; private set; }
    }


    public class EventService : ServiceBase<EventService>
    {
        /// <summary>
        /// A queued SendEvent call, whose Delay counts down in seconds of Time.deltaTime.
        /// </summary>
        private class DelayedEvent
        {
            public DelayedEvent()
            { }

            public object Sender { get; set; }
            public int EventID { get; set; }
            public float Delay { get; set; }
            public GameEventArgs Args { get; set; }
        }


        private List<DelayedEvent> delayEvents;
        private Dictionary<int, List<EventListener>> mapListeners;


        public EventService()
        {}

        public override void Initialize()
        {
            mapListeners = new Dictionary<int, List<EventListener>>();
            delayEvents = new List<DelayedEvent>();
        }

        public override void Release()
        {
            mapListeners.Clear();
            delayEvents.Clear();
        }

        public override void Update() 
        {
            // Walking backwards lets RemoveAt drop a fired event without skipping the next one;
            // events queued by listeners during this loop are appended past i and wait for a later
            // frame.
            for (int i = delayEvents.Count - 1; i >= 0; i--) {
                var ev = delayEvents[i];
                ev.Delay -= Time.deltaTime;

                // A delay of 0 or less still waits for the next Update before it is dispatched.
                if (ev.Delay <= 0f) {
                    Dispatch(ev.Sender, ev.EventID, ev.Args);
                    delayEvents.RemoveAt(i);
                }
            }
        }


        public void AddListener(EventListener ev)
        {
            // There is no duplicate check, so adding the same listener twice makes it run twice
            // per event.
            if (!mapListeners.ContainsKey(ev.EventID)) {
                mapListeners.Add(ev.EventID, new List<EventListener>());
            }

            var list = mapListeners[ev.EventID];
            list.Add(ev);
        }

        public void RemoveListenerAll()
        {
            mapListeners.Clear();
        }

        /// <summary>
        /// Lists emptied here stay in the map as empty lists, and Dispatch treats them as having
        /// nothing to call.
        /// </summary>
        public void RemoveListener(MonoBehaviour target)
        {
            foreach (var pair in mapListeners) {
                var list = pair.Value;
                for (int i = list.Count - 1; i >= 0; i--) {
                    var listener = list[i];
                    if (listener.Target == target) {
                        list.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Scans every list even though listeners are grouped by EventID; the EventID test leaves
        /// other events' listeners untouched.
        /// </summary>
        public void RemoveListener(MonoBehaviour target, int eventID)
        {
            foreach (var pair in mapListeners) {
                var list = pair.Value;
                for (int i = list.Count - 1; i >= 0; i--) {
                    var listener = list[i];
                    if (listener.Target == target && listener.EventID == eventID) {
                        list.RemoveAt(i);
                    }
                }
            }
        }

        private void Dispatch(object sender, int eventID, GameEventArgs args)
        {
            if (!mapListeners.ContainsKey(eventID)) {
                return;
            }

            var list = mapListeners[eventID];
            if (list != null) {
                // Iterating a copy lets a callback add or remove listeners without breaking the
                // loop. The Contains check skips a listener that an earlier callback in the same
                // dispatch removed, and a listener added during the dispatch first runs on the
                // next event.
                var snapshot = list.ToArray();
                for (int i = 0; i < snapshot.Length; i++) {
                    var listener = snapshot[i];
                    if (listener.EventID == eventID && list.Contains(listener)) {
                        // Every listener gets the same args object, so a change one listener makes
                        // is seen by the next; the no-args overload writes this into the shared
                        // GameEventArgs.Empty instance.
                        args.EventID = eventID;
                        listener.Listener(sender, args);
                    }
                }
            }
        }


        public void SendEvent(object sender, int eventID)
        {
            Dispatch(sender, eventID, GameEventArgs.Empty);
        }

        public void SendEvent(object sender, int eventID, GameEventArgs args)
        {
            Dispatch(sender, eventID, args);
        }

        public void SendEvent(object sender, float delay, int eventID, GameEventArgs args)
        {
            // The args object is held by reference until the event fires, so changes made to it
            // before then are what listeners will see.
            DelayedEvent newEvent = new DelayedEvent();
            newEvent.Sender = sender;
            newEvent.Delay = delay;
            newEvent.EventID = eventID;
            newEvent.Args = args;
            delayEvents.Add(newEvent);
        }
    }
}
