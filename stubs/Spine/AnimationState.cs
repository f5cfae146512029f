// Stand-in for the Spine runtime: tracks of animations that advance in time and tell when they complete.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class TrackEntry
    {
        public Animation animation;
        public bool Loop;
        public float TrackTime;
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        readonly SkeletonData data;
        readonly List<TrackEntry> tracks = new List<TrackEntry>();

        /// <summary>Fired each time an entry reaches its animation's end, each loop included.</summary>
        public event TrackEntryDelegate Complete;

        public AnimationState(SkeletonData data) { this.data = data; }

        public TrackEntry GetCurrent(int trackIndex) => trackIndex < tracks.Count ? tracks[trackIndex] : null;

        /// <summary>Throws on an unknown animation name.</summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            Animation animation = data.FindAnimation(animationName);
            if (animation == null) throw new ArgumentException("Animation not found: " + animationName, nameof(animationName));
            while (tracks.Count <= trackIndex) tracks.Add(null);
            return tracks[trackIndex] = new TrackEntry { animation = animation, Loop = loop };
        }

        /// <summary>
        /// Spine's Update also handles queued and mixing entries; this stub only adds delta to each
        /// track's time and raises Complete at once, once per end crossed.
        /// </summary>
        public void Update(float delta)
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry entry = tracks[i];
                if (entry == null) continue;
                float duration = entry.animation.duration, before = entry.TrackTime;
                entry.TrackTime += delta;
                if (duration <= 0f) continue;
                int ends = entry.Loop ? (int)(entry.TrackTime / duration) - (int)(before / duration)
                                      : before < duration && entry.TrackTime >= duration ? 1 : 0;
                for (int n = 0; n < ends && tracks[i] == entry; n++) Complete?.Invoke(entry);
            }
        }
    }
}
