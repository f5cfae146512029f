/*
 * On state entry, clears the three idle triggers and then sets one of them at random.
 */
using System;
using UnityEngine;
using Spine.Unity;

public class mySpineAnimationRandomIdles : StateMachineBehaviour
{
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{		
		// Resetting first stops a trigger left from an earlier entry from firing along with the
		// new pick.
		animator.ResetTrigger("TriggerIdle");
		animator.ResetTrigger("TriggerIdle2");
		animator.ResetTrigger("TriggerIdle3");

		// Range(0,100) gives 0 to 99: below 50 picks Idle (50%), 50 to 89 picks Idle2 (40%), and
		// 90 to 99 picks Idle3 (10%).
		int rnd  = UnityEngine.Random.Range(0,100);
		if (rnd < 50)
		{
			animator.SetTrigger("TriggerIdle");
		}
		else if (rnd < 90)
		{
			animator.SetTrigger("TriggerIdle2");
		}
		else
		{
			animator.SetTrigger("TriggerIdle3");
		}
	}	
}
