// Stand-in for the spine-csharp runtime's AnimationState, TrackEntry, Animation, Event and EventData.
// There is no skeleton data here: each animation has a length and named events read from
// Resources/SpineAnimations.json (missing names: 1 s, no events). Playing over the simulated clock,
// a track raises Start, the animation's events, Complete (each loop) and End, as Spine does, and
// moves to the queued entry when its delay is reached.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Spine
{
    public delegate void TrackEntryDelegate(TrackEntry trackEntry);
    public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

    public class EventData
    {
        public EventData(string name) { Name = name; }
        public string Name { get; private set; }
        public string String { get; set; } = "";
        public override string ToString() { return Name; }
    }

    public class Event
    {
        public Event(float time, EventData data)
        {
            Time = time;
            Data = data;
            String = data.String;
        }

        public EventData Data { get; private set; }
        public float Time { get; private set; }
        public string String { get; set; }
        public override string ToString() { return Data.Name; }
    }

    public class Animation
    {
        const float DefaultDuration = 1f;
        static Dictionary<string, Animation> s_table;

        internal readonly List<Event> events = new List<Event>();

        internal Animation(string name, float duration)
        {
            Name = name;
            Duration = duration;
        }

        public string Name { get; private set; }
        public float Duration { get; private set; }
        public override string ToString() { return Name; }

        /// <summary>The animation of that name from SpineAnimations.json, or a 1 s one without events.</summary>
        internal static Animation Find(string name)
        {
            if (s_table == null) s_table = Load();
            Animation anim;
            return s_table.TryGetValue(name, out anim) ? anim : new Animation(name, DefaultDuration);
        }

        static Dictionary<string, Animation> Load()
        {
            var table = new Dictionary<string, Animation>();
            var asset = UnityEngine.Resources.Load<UnityEngine.TextAsset>("SpineAnimations");
            if (asset == null) return table;
            foreach (var prop in JObject.Parse(asset.text).Properties())
            {
                var anim = new Animation(prop.Name, (float?)prop.Value["duration"] ?? DefaultDuration);
                if (prop.Value["events"] is JObject evs)
                {
                    foreach (var ev in evs.Properties())
                        anim.events.Add(new Event((float)ev.Value, new EventData(ev.Name)));
                    anim.events.Sort((a, b) => a.Time.CompareTo(b.Time));
                }
                table[prop.Name] = anim;
            }
            return table;
        }
    }

    public class TrackEntry
    {
        internal TrackEntry next;
        internal float trackTime;
        internal float delay;
        internal bool applied;
        internal bool completed;

        public TrackEntry(Animation animation, bool loop)
        {
            Animation = animation;
            this.loop = loop;
        }

        public Animation Animation { get; private set; }
        public bool loop;
        public TrackEntry Next { get { return next; } }
        public override string ToString() { return Animation == null ? "<none>" : Animation.Name; }
    }

    public class AnimationState
    {
        readonly List<TrackEntry> m_tracks = new List<TrackEntry>();
        readonly List<Action> m_queue = new List<Action>();
        bool m_draining;

        public event TrackEntryDelegate Start, End, Complete;
        public event TrackEntryEventDelegate Event;

        /// <summary>Plays the animation now on the track, replacing what it played and dropping what was queued.</summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = new TrackEntry(Animation.Find(animationName), loop);
            var current = Current(trackIndex);
            if (current != null)
            {
                current.next = null;
                QueueEnd(current);
            }
            SetCurrent(trackIndex, entry);
            Drain();
            return entry;
        }

        /// <summary>
        /// Queues the animation after the last one of the track; a delay of 0 or less starts it when
        /// that one completes (at the end of its current loop when it loops).
        /// </summary>
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            var last = Current(trackIndex);
            if (last == null) return SetAnimation(trackIndex, animationName, loop);
            while (last.next != null) last = last.next;

            var entry = new TrackEntry(Animation.Find(animationName), loop);
            last.next = entry;
            if (delay <= 0f)
            {
                float d = last.Animation.Duration;
                if (d > 0f) delay += last.loop ? d * (1 + (int)(last.trackTime / d)) : Math.Max(d, last.trackTime);
                else delay = last.trackTime;
            }
            entry.delay = delay;
            return entry;
        }

        public void ClearTrack(int trackIndex)
        {
            var current = Current(trackIndex);
            if (current == null) return;
            current.next = null;
            m_tracks[trackIndex] = null;
            QueueEnd(current);
            Drain();
        }

        public void ClearTracks()
        {
            for (int i = 0; i < m_tracks.Count; i++) ClearTrack(i);
        }

        /// <summary>Advances every track by delta seconds, raising the events that fall in that time.</summary>
        public void Update(float delta)
        {
            for (int i = 0; i < m_tracks.Count; i++)
            {
                var current = m_tracks[i];
                if (current == null) continue;
                float last = current.trackTime;
                current.trackTime += delta;
                QueueEvents(current, last, current.trackTime);
                while (current.next != null && current.trackTime >= current.next.delay)
                {
                    var next = current.next;
                    float over = current.trackTime - next.delay;
                    QueueEnd(current);
                    SetCurrent(i, next);
                    next.trackTime = over;
                    QueueEvents(next, 0f, over);
                    current = next;
                }
            }
            Drain();
        }

        TrackEntry Current(int trackIndex)
        {
            return trackIndex < m_tracks.Count ? m_tracks[trackIndex] : null;
        }

        void SetCurrent(int trackIndex, TrackEntry entry)
        {
            while (m_tracks.Count <= trackIndex) m_tracks.Add(null);
            m_tracks[trackIndex] = entry;
            m_queue.Add(() => { if (Start != null) Start(entry); });
        }

        void QueueEnd(TrackEntry entry)
        {
            m_queue.Add(() => { if (End != null) End(entry); });
        }

        /// <summary>The named events and completions between track times from and to, loop by loop.</summary>
        void QueueEvents(TrackEntry entry, float from, float to)
        {
            bool first = !entry.applied;
            entry.applied = true;
            float d = entry.Animation.Duration;
            if (d <= 0f)
            {
                if (!entry.completed || entry.loop) QueueComplete(entry);
                return;
            }
            if (!entry.loop)
            {
                if (entry.completed) return;
                from = Math.Min(from, d);
                to = Math.Min(to, d);
            }
            int firstCycle = (int)(from / d), lastCycle = (int)(to / d);
            for (int cycle = firstCycle; cycle <= lastCycle; cycle++)
            {
                float start = cycle * d;
                foreach (var e in entry.Animation.events)
                {
                    float t = start + e.Time;
                    if ((t > from || (first && t >= from)) && t <= to && e.Time < d)
                    {
                        var ev = e;
                        m_queue.Add(() => { if (Event != null) Event(entry, ev); });
                    }
                }
                float end = start + d;
                if (end > from && end <= to) QueueComplete(entry);
            }
        }

        void QueueComplete(TrackEntry entry)
        {
            entry.completed = true;
            m_queue.Add(() => { if (Complete != null) Complete(entry); });
        }

        /// <summary>Raises the queued events in order; handlers may change the state, their events follow.</summary>
        void Drain()
        {
            if (m_draining) return;
            m_draining = true;
            try
            {
                for (int i = 0; i < m_queue.Count; i++) m_queue[i]();
            }
            finally
            {
                m_queue.Clear();
                m_draining = false;
            }
        }
    }
}
