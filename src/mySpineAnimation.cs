/*
 * Animator state behaviour that starts a named Spine animation on track 0 when its state is
 * entered, looping if bLoop is set, and, when FlipXInTheEnd is set, toggles the skeleton's X flip
 * as the state exits.
 */
using UnityEngine;
using Spine.Unity;

public class mySpineAnimation : StateMachineBehaviour
{
	public string animationName;
	public bool bLoop;
	public bool FlipXInTheEnd;
	
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		var skeletonAnimation = animator.GetComponent<SkeletonAnimation>();
		skeletonAnimation.state.SetAnimation(0,
		                                     animationName,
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
}
