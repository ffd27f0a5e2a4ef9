// Stand-in for Spine's runtime (Spine) and its Unity runtime (Spine.Unity): skeleton data with
// bones and animation names, which the host builds, and per-instance skeletons and animation
// states. Nothing is drawn. Only what src/ and example/ call.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class BoneData
    {
        public string Name;
        /// <summary>The setup pose.</summary>
        public float X, Y;
        public BoneData(string name, float x, float y) { Name = name; X = x; Y = y; }
    }

    public class Animation
    {
        public string Name { get; }
        public Animation(string name) { Name = name; }
    }

    public class SkeletonData
    {
        public List<BoneData> Bones = new List<BoneData>();
        public List<Animation> Animations = new List<Animation>();

        /// <summary>Null when missing.</summary>
        public Animation FindAnimation(string animationName) { return Animations.Find(a => a.Name == animationName); }
    }

    public class Bone
    {
        public BoneData Data { get; }
        public float X, Y;
        public Bone(BoneData data) { Data = data; X = data.X; Y = data.Y; }
    }

    public class Skeleton
    {
        readonly List<Bone> bones = new List<Bone>();
        public SkeletonData Data { get; }

        public Skeleton(SkeletonData data)
        {
            Data = data;
            foreach (BoneData bone in data.Bones) bones.Add(new Bone(bone));
        }

        public Bone FindBone(string boneName) { return bones.Find(b => b.Data.Name == boneName); }
    }

    public class TrackEntry
    {
        public Animation Animation { get; internal set; }
    }

    public class AnimationState
    {
        readonly SkeletonData data;
        readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        public AnimationState(SkeletonData data) { this.data = data; }

        /// <summary>A name the skeleton lacks is an error, as in the runtime.</summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            Animation animation = data.FindAnimation(animationName);
            if (animation == null) throw new ArgumentException("Animation not found: " + animationName, nameof(animationName));
            var entry = new TrackEntry { Animation = animation };
            tracks[trackIndex] = entry;
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex) { return tracks.TryGetValue(trackIndex, out TrackEntry entry) ? entry : null; }
    }
}

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        /// <summary>Stand-in only: the data the host builds.</summary>
        public SkeletonData skeletonData;
        public SkeletonData GetSkeletonData(bool quiet) { return skeletonData; }
    }

    public class AnimationReferenceAsset : ScriptableObject { }

    public class SkeletonAnimation : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        [NonSerialized] public Skeleton skeleton;
        [NonSerialized] private AnimationState state;

        public Skeleton Skeleton { get { return skeleton; } }
        public AnimationState AnimationState { get { return state; } }

        void Awake()
        {
            skeleton = new Skeleton(skeletonDataAsset.GetSkeletonData(false));
            state = new AnimationState(skeleton.Data);
        }
    }

    /// <summary>The UI skeleton; built on first use.</summary>
    public class SkeletonGraphic : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        [NonSerialized] private Skeleton skeleton;
        [NonSerialized] private AnimationState state;

        public Skeleton Skeleton { get { Initialize(); return skeleton; } }
        public AnimationState AnimationState { get { Initialize(); return state; } }

        void Initialize()
        {
            if (skeleton != null) return;
            skeleton = new Skeleton(skeletonDataAsset.GetSkeletonData(false));
            state = new AnimationState(skeleton.Data);
        }
    }

    public static class SkeletonExtensions
    {
        public static Vector2 GetLocalPosition(this Bone bone) { return new Vector2(bone.X, bone.Y); }

        public static void SetLocalPosition(this Bone bone, Vector2 position)
        {
            bone.X = position.x;
            bone.Y = position.y;
        }
    }
}
