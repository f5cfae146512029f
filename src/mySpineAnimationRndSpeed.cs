/*
 * On state entry, starts the named Spine animation on track 0 and sets the SkeletonAnimation time
 * scale to a random value between 0.75 and 1.25.
 */
using System;
using UnityEngine;
using Spine.Unity;

public class mySpineAnimationRndSpeed : StateMachineBehaviour
{
	public string animationName;
	public bool bLoop;

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		var skeletonAnimation = animator.GetComponent<SkeletonAnimation>();
		skeletonAnimation.state.SetAnimation(0,
		                                     animationName,
		                                     bLoop);
		// The time scale is set on the whole component and stays after the state ends.
		skeletonAnimation.timeScale = UnityEngine.Random.Range(0.75f,1.25f);

	}
}
