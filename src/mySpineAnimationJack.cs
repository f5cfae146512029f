/*
 * Animator state behaviour that starts the named Spine animation on track 0 when its state is
 * entered, looping if bLoop is set.
 */
using UnityEngine;
using Spine.Unity;

public class mySpineAnimationJack : StateMachineBehaviour
{
	public string animationName;
	public bool bLoop;
	
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		var skeletonAnimation = animator.GetComponent<SkeletonAnimation>();
		skeletonAnimation.state.SetAnimation(0,
		                                     animationName,
		                                     bLoop);
	}
}
