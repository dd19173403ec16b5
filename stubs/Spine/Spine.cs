// Stand-in for the Spine runtime and its Unity component: an animation state with tracks and
// queues that advance with time (ToString names what plays), the skeleton's flip, and skeleton data
// whose animation names and lengths the host gives each warrior prefab.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Spine
{
    public class Animation
    {
        public Animation(string name, float duration) { this.name = name; this.duration = duration; }
        public string name;
        public float duration;
    }

    public class TrackEntry
    {
        public Animation Animation { get; internal set; }
        public float Time { get; internal set; }
        internal float Delay;
        public override string ToString() { return Animation.name; }
    }

    public class Skeleton
    {
        public bool FlipX { get; set; }
    }

    public class SkeletonData
    {
        public List<Animation> animations = new List<Animation>();
        public Animation FindAnimation(string name) { return animations.FirstOrDefault(a => a.name == name); }
    }

    public class AnimationState
    {
        private readonly SkeletonData data;
        private readonly Dictionary<int, TrackEntry> current = new Dictionary<int, TrackEntry>();
        private readonly Dictionary<int, List<TrackEntry>> queued = new Dictionary<int, List<TrackEntry>>();

        public AnimationState(SkeletonData data) { this.data = data; }

        private TrackEntry Entry(string name, bool loop)
        {
            var animation = data.FindAnimation(name);
            if (animation == null) throw new ArgumentException("Animation not found: " + name, "animationName");
            return new TrackEntry { Animation = animation };
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = Entry(animationName, loop);
            current[trackIndex] = entry;
            queued[trackIndex] = new List<TrackEntry>();
            return entry;
        }

        /// <summary>A delay of 0 or less starts the entry when the one before it ends (plus the delay).</summary>
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            var entry = Entry(animationName, loop);
            if (!current.ContainsKey(trackIndex)) return SetAnimation(trackIndex, animationName, loop);
            var queue = queued[trackIndex];
            var before = queue.Count > 0 ? queue[queue.Count - 1] : current[trackIndex];
            entry.Delay = delay <= 0 ? before.Animation.duration + delay : delay;
            queue.Add(entry);
            return entry;
        }

        public void Update(float delta)
        {
            foreach (var track in current.Keys.ToArray())
            {
                var entry = current[track];
                entry.Time += delta;
                var queue = queued[track];
                while (queue.Count > 0 && entry.Time >= queue[0].Delay)
                {
                    var next = queue[0];
                    queue.RemoveAt(0);
                    next.Time = entry.Time - next.Delay;
                    current[track] = entry = next;
                }
            }
        }

        public override string ToString()
        {
            return current.Count == 0 ? "<none>" : string.Join(", ", current.OrderBy(p => p.Key).Select(p => p.Value.Animation.name));
        }
    }
}

public class SkeletonDataAsset : UnityEngine.Object
{
    public List<Spine.Animation> animations = new List<Spine.Animation>();
    private Spine.SkeletonData data;

    public Spine.SkeletonData GetSkeletonData(bool quiet)
    {
        if (data == null) data = new Spine.SkeletonData { animations = animations };
        return data;
    }
}

public class SkeletonAnimation : MonoBehaviour
{
    public SkeletonDataAsset skeletonDataAsset;
    public string AnimationName;
    public bool loop;
    [NonSerialized] private Spine.AnimationState _state;
    [NonSerialized] private Spine.Skeleton _skeleton;

    public Spine.AnimationState state
    {
        get
        {
            if (_state != null) return _state;
            _state = new Spine.AnimationState(skeletonDataAsset.GetSkeletonData(true));
            if (!string.IsNullOrEmpty(AnimationName)) _state.SetAnimation(0, AnimationName, loop);
            return _state;
        }
    }
    public Spine.Skeleton skeleton { get { return _skeleton ?? (_skeleton = new Spine.Skeleton()); } }

    private void Update() { state.Update(Time.deltaTime); }
}
