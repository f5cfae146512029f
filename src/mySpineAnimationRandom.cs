/*
 * Animator state behaviour that, on state entry, plays one of several named Spine animations on
 * track 0, chosen at random, and toggles the X flip on exit when FlipXInTheEnd is set.
 */
using System;
using UnityEngine;
using Spine.Unity;

public class mySpineAnimationRandom : StateMachineBehaviour
{
	public string[] animationName;
	public bool bLoop;
	public bool FlipXInTheEnd;
	
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		var skeletonAnimation = animator.GetComponent<SkeletonAnimation>();
		int rnd;
		// Draws again until the pick differs from the last one, unless there is only one name; for
		// example, with 3 names and oldRnd=1, a draw of 1 is rejected.
		do {
			rnd = UnityEngine.Random.Range(0, animationName.Length);
		} while(animationName.Length > 1 && rnd == oldRnd);
		oldRnd = rnd;
		skeletonAnimation.state.SetAnimation(0,
		                                     animationName[rnd],
		                                     bLoop);
	}
	
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (FlipXInTheEnd)
		{
			var skeletonAnimation = animator.GetComponent<SkeletonAnimation>();
			skeletonAnimation.skeleton.FlipX = !skeletonAnimation.skeleton.FlipX;
		}
	}
	
	/// <summary>
	/// Index played last; it starts at -1 so the first draw is always accepted.
	/// </summary>
	public int oldRnd = -1;
}
