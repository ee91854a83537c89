// Stand-in for the Spine runtime (namespace Spine): AnimationState with its tracks of TrackEntry,
// the Animation an entry plays and the Skeleton's colour, flip and skin. The art is missing: an
// animation is a blank placeholder whose length is one second unless a test sets another with
// SkeletonAnimation.SetAnimationLength. Time moves in SkeletonAnimation's frame step.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    /// <summary>A named animation of the skeleton; only its name and length are known.</summary>
    public class Animation
    {
        public readonly string name;
        public string Name => name;
        public float Duration { get; }

        internal Animation(string name, float duration) { this.name = name; Duration = duration; }
    }

    /// <summary>One animation played on a track: its time, loop flag and speed.</summary>
    public class TrackEntry
    {
        public readonly Animation animation;
        public Animation Animation => animation;
        public float TimeScale { get; set; } = 1f;

        /// <summary>Time within the animation: wraps for a looping entry, holds at the end otherwise.</summary>
        public float AnimationTime
        {
            get
            {
                float d = animation.Duration;
                if (d <= 0) return 0f;
                return (float)(loop ? time % d : Math.Min(time, d));
            }
        }

        internal readonly bool loop;
        internal double time;
        internal bool completed;
        internal TrackEntry next;
        internal float delay;

        internal TrackEntry(Animation animation, bool loop) { this.animation = animation; this.loop = loop; }
    }

    /// <summary>The tracks of a skeleton. Each frame step advances every current entry; Complete is
    /// raised when an entry's time passes the end of its animation (each loop for a looping entry,
    /// once for one that does not loop, which then holds its last frame). An entry queued with
    /// AddAnimation replaces the current one when that one reaches its end (or the delay, if > 0,
    /// counted from its start).</summary>
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        public event TrackEntryDelegate Complete;
        public float TimeScale { get; set; } = 1f;

        // Float frame times add up a little short of a whole length (50 × 0.02f < 1).
        const double Epsilon = 1e-6;
        readonly List<TrackEntry> tracks = new List<TrackEntry>();

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = NewEntry(animationName, loop);
            while (tracks.Count <= trackIndex) tracks.Add(null);
            tracks[trackIndex] = entry;
            return entry;
        }

        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            var last = GetCurrent(trackIndex);
            if (last == null) return SetAnimation(trackIndex, animationName, loop);
            while (last.next != null) last = last.next;
            var entry = NewEntry(animationName, loop);
            entry.delay = delay;
            last.next = entry;
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex) => trackIndex >= 0 && trackIndex < tracks.Count ? tracks[trackIndex] : null;

        static TrackEntry NewEntry(string name, bool loop) =>
            new TrackEntry(new Animation(name, Unity.SkeletonAnimation.LengthOf(name)), loop);

        /// <summary>Advances every track by delta seconds (already scaled by time and the skeleton).</summary>
        internal void Update(float delta)
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                var entry = tracks[i];
                if (entry == null) continue;
                double last = entry.time;
                entry.time += delta * TimeScale * entry.TimeScale;
                double d = entry.animation.Duration;
                bool complete;
                if (entry.loop) complete = d <= 0 || Math.Floor((entry.time + Epsilon) / d) > Math.Floor((last + Epsilon) / d);
                else complete = !entry.completed && entry.time + Epsilon >= d;
                if (complete)
                {
                    entry.completed = true;
                    Complete?.Invoke(entry);
                    if (tracks[i] != entry) continue; // a handler set another animation on this track
                }
                var next = entry.next;
                double startAt = next == null ? 0 : next.delay > 0 ? next.delay : d;
                if (next != null && entry.time + Epsilon >= startAt)
                {
                    next.time = Math.Max(0, entry.time - startAt);
                    tracks[i] = next;
                }
            }
        }
    }

    /// <summary>The skeleton's pose settings: flip, tint colour and skin.</summary>
    public class Skeleton
    {
        public bool FlipX { get; set; }

        /// <summary>Stub-only: the tint last given to SetColor (white at first).</summary>
        public Color Color { get; private set; } = Color.white;

        /// <summary>Stub-only: the skin last given to SetSkin, or the initial one.</summary>
        public string SkinName { get; private set; }

        internal Skeleton(string skinName = null) { SkinName = skinName; }

        public void SetColor(Color color) => Color = color;
        public void SetSkin(string skinName) => SkinName = skinName;
    }
}
