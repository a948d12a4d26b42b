// Stand-in for the Spine runtime (Spine, Spine.Unity): skeleton animations whose lengths and events are scene data, played on the game clock.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Spine
{
    /// <summary>
    /// A named animation of a skeleton: its duration and its events (name and time).
    /// </summary>
    public sealed class Animation
    {
        public readonly string Name;
        public readonly float Duration;
        public readonly List<KeyValuePair<float, string>> Events = new List<KeyValuePair<float, string>>();

        public Animation(string name, float duration)
        {
            Name = name;
            Duration = duration;
        }
    }

    public sealed class SkeletonData
    {
        public readonly List<Animation> Animations = new List<Animation>();

        public Animation FindAnimation(string name)
        {
            return Animations.FirstOrDefault(a => a.Name == name);
        }
    }

    public class Event
    {
        /// <summary>
        /// Only the name is kept in this stub; Spine's Event holds its EventData, which has the
        /// name, together with the time and int, float and string values.
        /// </summary>
        public readonly string Name;

        public Event(string name)
        {
            Name = name;
        }
    }

    public class TrackEntry
    {
        internal readonly Animation animation;
        internal readonly bool loop;
        internal float trackTime;
        internal int nextEvent;

        internal TrackEntry(Animation animation, bool loop)
        {
            this.animation = animation;
            this.loop = loop;
        }

        public event AnimationState.TrackEntryDelegate Complete;

        public Animation Animation
        {
            get { return animation; }
        }

        internal void OnComplete()
        {
            Complete?.Invoke(this);
        }
    }

    /// <summary>
    /// Plays one animation per track; events fire at their times and Complete at the end of each
    /// loop (once for an animation that does not loop).
    /// </summary>
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

        private readonly Func<SkeletonData> data;
        private readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        internal AnimationState(Func<SkeletonData> data)
        {
            this.data = data;
        }

        /// <summary>
        /// Only Complete and Event are raised in this stub; Spine's AnimationState also raises
        /// Start, Interrupt, End and Dispose.
        /// </summary>
        public event TrackEntryDelegate Complete;

        public event TrackEntryEventDelegate Event;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            Animation animation = data()?.FindAnimation(animationName);
            if (animation == null)
            {
                throw new ArgumentException("Animation not found: " + animationName, nameof(animationName));
            }
            TrackEntry entry = new TrackEntry(animation, loop);
            tracks[trackIndex] = entry;
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            tracks.TryGetValue(trackIndex, out TrackEntry entry);
            return entry;
        }

        internal void Update(float deltaTime)
        {
            foreach (KeyValuePair<int, TrackEntry> track in tracks.ToList())
            {
                TrackEntry entry = track.Value;
                float duration = entry.animation.Duration;
                if (!entry.loop && entry.trackTime >= duration)
                {
                    continue;
                }
                entry.trackTime += deltaTime;
                List<KeyValuePair<float, string>> events = entry.animation.Events;
                while (entry.nextEvent < events.Count && events[entry.nextEvent].Key <= entry.trackTime)
                {
                    Event?.Invoke(entry, new Event(events[entry.nextEvent++].Value));
                }
                if (entry.trackTime >= duration)
                {
                    if (entry.loop && duration > 0)
                    {
                        entry.trackTime -= duration;
                        entry.nextEvent = 0;
                    }
                    entry.OnComplete();
                    Complete?.Invoke(entry);
                }
            }
        }
    }
}

namespace Spine.Unity
{
    /// <summary>
    /// A skeleton in the world; setting AnimationName starts that animation on track 0.
    /// </summary>
    public class SkeletonAnimation : MonoBehaviour
    {
        public SkeletonData skeletonData = new SkeletonData();
        public bool loop;

        private AnimationState state;
        private string animationName;

        public AnimationState AnimationState
        {
            get { return state ?? (state = new AnimationState(() => skeletonData)); }
        }

        public string AnimationName
        {
            get { return animationName; }
            set
            {
                TrackEntry current = AnimationState.GetCurrent(0);
                if (animationName == value && current != null && current.loop == loop)
                {
                    return;
                }
                animationName = value;
                // A null or empty name reaches SetAnimation here and throws, where Spine's setter
                // clears track 0 instead.
                AnimationState.SetAnimation(0, value, loop);
            }
        }

        private void Update()
        {
            // Time advances by the frame time alone here; Spine also scales it by the skeleton's
            // and the state's timeScale.
            AnimationState.Update(Time.deltaTime);
        }
    }

    /// <summary>
    /// A skeleton drawn by the UI.
    /// </summary>
    public class SkeletonGraphic : MaskableGraphic
    {
        public SkeletonData skeletonData = new SkeletonData();

        private AnimationState state;

        public AnimationState AnimationState
        {
            get { return state ?? (state = new AnimationState(() => skeletonData)); }
        }

        private void Update()
        {
            AnimationState.Update(Time.deltaTime);
        }
    }
}
