/*
 * Drives a creature's Spine animation directly by animation name: it starts asleep, Catch plays
 * WakeUp, and a Complete listener picks each next animation from EventNameNext when one ends.
 * LateUpdate copies the navmesh marker's x,z to the object's x,y and starts a Flip when the
 * marker's yaw points the other way. The listener sets FlipX once the flip completes.
 */
using UnityEngine;

using Spine.Unity;
using Spine;

/// <summary>
/// Navmesh to platformer poussin.
/// </summary>
public class NavmeshToPlatformerPoussinOLD : MonoBehaviour {




	public SkeletonAnimation skeletonAnimation;

	[SpineEvent("","")]
	public string FlipEventName = "Flip";
	public bool bLoopFlipEventName;

	[SpineEvent("","")]
	public string Fly_idleEventName = "Fly_idle";
	public bool bLoopFly_idleEventName;

	[SpineEvent("","")]
	public string Fly_idle2EventName = "Fly_idle2";
	public bool bLoopFly_idle2EventName;

	[SpineEvent("","")]
	public string Fly_idle3EventName = "Fly_idle3";
	public bool bLoopFly_idle3EventName;

	[SpineEvent("","")]
	public string SleepEventName = "Sleep";
	public bool bLoopSleepEventName;

	[SpineEvent("","")]
	public string WakeUpEventName = "WakeUp";
	public bool bLoopWakeUpEventName;

	/// <summary>
	/// Animation queued to play when the current one completes, together with its loop flag.
	/// </summary>
	[SpineEvent("","")]
	public string EventNameNext;
	public bool bLoopEventNameNext;

	public bool nextFlipLeft;


	public int oldDir = -1;


	public Transform tObjOnNavMesh;

	public Transform tPlatformIsFollowingMyTail;
	public Transform tPlatformAmIFollowing;
	public float lapsNextCatchable;
	public SphereCollider sp;
	/// <summary>
	/// Idle completions left before Fly_idle3; Catch sets it to 10–19 because integer Range
	/// excludes the max.
	/// </summary>
	int nextFly_Idle3;

	public float a;

	private void Start()
	{

		skeletonAnimation = GetComponent<SkeletonAnimation>();
		skeletonAnimation.state.Complete += MyCompleteListener;
		EventNameNext = SleepEventName;
		bLoopEventNameNext = bLoopSleepEventName;
		skeletonAnimation.loop = bLoopEventNameNext;
		skeletonAnimation.AnimationName = EventNameNext;
		
		tPlatformIsFollowingMyTail = null;
		sp = GetComponent<SphereCollider>();
		
	}
	private void LateUpdate()
	{
		if(lapsNextCatchable > 0)
		{
			lapsNextCatchable -= Time.deltaTime;
			if(lapsNextCatchable < 0)
			{
				// Re-enables the sphere collider when the catch cooldown ends.
				lapsNextCatchable = 0;
				sp.enabled = true;

			}

		}

		if (skeletonAnimation.AnimationName == SleepEventName)
		{
			return;
		}
		if (skeletonAnimation.AnimationName == WakeUpEventName)
		{
			
		}
		else if (skeletonAnimation.AnimationName == FlipEventName)
		{
			
		}
		else if(skeletonAnimation.AnimationName == Fly_idleEventName ||
		        skeletonAnimation.AnimationName == Fly_idle2EventName ||
		        skeletonAnimation.AnimationName == Fly_idle3EventName)
		{
			a = tObjOnNavMesh.transform.eulerAngles.y;

			// Yaw of 200–330 with FlipX set, or 30–160 without it, starts Flip and remembers the
			// side; Fly_idle is queued after it.
			if(a > 200 && a < 330)
			{
				if(skeletonAnimation.skeleton.FlipX)
				{
					nextFlipLeft = true;
					EventNameNext = Fly_idleEventName;
					bLoopEventNameNext = bLoopFly_idleEventName;
					skeletonAnimation.loop = bLoopFlipEventName;
					skeletonAnimation.AnimationName = FlipEventName;
				}
			}
			else if (a<160 && a>30)
			{
				if(!skeletonAnimation.skeleton.FlipX)
				{
					nextFlipLeft = false;
					EventNameNext = Fly_idleEventName;
					bLoopEventNameNext = bLoopFly_idleEventName;
					skeletonAnimation.loop = bLoopFlipEventName;
					skeletonAnimation.AnimationName = FlipEventName;

				}
			}
		}


		gameObject.transform.position = new Vector3(tObjOnNavMesh.position.x, tObjOnNavMesh.position.z,0);
		gameObject.transform.rotation = Quaternion.identity;
	}

	public void Catch()
	{
		if(skeletonAnimation.AnimationName == SleepEventName)
		{
			EventNameNext = Fly_idleEventName;
			bLoopEventNameNext = bLoopFly_idleEventName;
			skeletonAnimation.loop = bLoopWakeUpEventName;
			skeletonAnimation.AnimationName = WakeUpEventName;
			nextFly_Idle3 = UnityEngine.Random.Range(10, 20);
		}
	}

	public void MyCompleteListener (TrackEntry te) {

		// Applies the queued loop flag, then picks the next name. After Fly_idle the counter
		// drops; once below 0, Fly_idle3 plays and the counter resets, otherwise Fly_idle2 has a
		// one-in-two chance. Fly_idle2 and Fly_idle3 lead back to Fly_idle. Example: a counter of
		// 0 becomes -1, so Fly_idle3 plays.
		skeletonAnimation.loop = bLoopEventNameNext;

		if(EventNameNext == Fly_idleEventName)
		{
			nextFly_Idle3--;
			if(nextFly_Idle3 < 0)
			{
				nextFly_Idle3 = UnityEngine.Random.Range(10, 20);
				EventNameNext = Fly_idle3EventName;
			}
			else if(UnityEngine.Random.Range(0,2) == 0)
			{
				EventNameNext = Fly_idle2EventName;
			}
		}
		else if(EventNameNext == Fly_idle2EventName || EventNameNext == Fly_idle3EventName)
		{
			EventNameNext = Fly_idleEventName;
		}
		skeletonAnimation.AnimationName = EventNameNext;

		
		// Facing is applied only once Flip completes: a true nextFlipLeft clears FlipX.
		if(te.animation.name == FlipEventName)
		{
			if(nextFlipLeft)
				skeletonAnimation.skeleton.FlipX = false;
			else
				skeletonAnimation.skeleton.FlipX = true;
		}
	}
}
