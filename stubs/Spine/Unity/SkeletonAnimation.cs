// Stand-in for the Spine runtime's Unity component: a skeleton and its animation state, advanced each frame.
using System;
using UnityEngine;

namespace Spine.Unity
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SpineEvent : Attribute
    {
        public SpineEvent(string startsWith = "", string dataField = "") { }
    }

    public class SkeletonAnimation : MonoBehaviour, IAnimationStateComponent
    {
        /// <summary>Given by the host before activation: the art's data is missing.</summary>
        public SkeletonData skeletonData;
        public Skeleton skeleton;
        public AnimationState state;
        public bool loop;
        public float timeScale = 1f;

        public AnimationState AnimationState => state;

        /// <summary>Track 0's animation; setting a new name starts it with loop.</summary>
        public string AnimationName
        {
            get => state.GetCurrent(0)?.animation.name;
            set { if (value != AnimationName) state.SetAnimation(0, value, loop); }
        }

        void Awake()
        {
            skeleton = new Skeleton(skeletonData);
            state = new AnimationState(skeletonData);
        }

        void Update() => state.Update(Time.deltaTime * timeScale);
    }
}
