/*
 * Moves an object back and forth between two x limits through a small state machine kept in step
 * with an Animator, like moveGardeChat but 1.5 times faster. At each limit it clamps x, reverses
 * dir, fires the flip trigger and plays the idle sound, then waits for the Animator to pass
 * through Flip into Walk. HitJack pauses a walking object in Catch for 1.25 seconds with its
 * collider off, and Update turns the collider back on when that ends. sprotch sends it to a random
 * death state that Update never leaves.
 */
using UnityEngine;
using Spine.Unity;

public class moveRat : MonoBehaviour
{
	/// <summary>
	/// Full-path hashes are compared with AnimatorStateInfo.fullPathHash, while the string triggers
	/// beside them are passed to SetTrigger.
	/// </summary>
	static string WalkStateTrigger="TriggerWalk";
	static int WalkState = Animator.StringToHash("Base Layer.Walk");
	static string IdleStateTrigger="TriggerIdle";
	static int IdleState = Animator.StringToHash("Base Layer.Idle");
	static string Idle2StateTrigger="TriggerIdle2";
	static int Idle2State = Animator.StringToHash("Base Layer.Idle2");
	static string Idle3StateTrigger="TriggerIdle3";
	static int Idle3State = Animator.StringToHash("Base Layer.Idle3");
	static string Idle4StateTrigger="TriggerIdle4";
	static int Idle4State = Animator.StringToHash("Base Layer.Idle4");
	static string FlipStateTrigger="TriggerFlip";
	static int FlipState = Animator.StringToHash("Base Layer.Flip");
	static string CatchStateTrigger="TriggerCatch";
	static int CatchState = Animator.StringToHash("Base Layer.Catch");

	static string DeathAStateTrigger="TriggerDeathA";
	static int DeathAState = Animator.StringToHash("Base Layer.DeathA");
	static string DeathBStateTrigger="TriggerDeathB";
	static int DeathBState = Animator.StringToHash("Base Layer.DeathB");
	static string DeathCStateTrigger="TriggerDeathC";
	static int DeathCState = Animator.StringToHash("Base Layer.DeathC");

	/// <summary>
	/// In Update only Walk, Idle, Flip and Catch act; Death and Idle2 to Idle4 hold until changed
	/// from outside.
	/// </summary>
	public enum FSM {Walk=0, Flip, Idle, Idle2, Idle3, Idle4,
		DeathA, DeathB, DeathC,
		Catch}
	public Animator animator;
	public Spine.Unity.SkeletonAnimation skelAnim;
	public FSM fsm;
	public float dir;
	float xMin,xMax;
	public float limx1;
	public float limy1;
	public float limx2;
	public float limy2;
	public float speed;
	public AudioSource AudioIG_Rat_Idle;
	public AudioSource AudioIG_Piege_ClacSaleRat;
	public AudioSource AudioIG_JB_Hit;
	/// <summary>
	/// Seconds left in Catch, set to 1.25 by HitJack; lastFsm is then always Walk.
	/// </summary>
	float lapsCatch;
	FSM lastFsm;
	public float aimedX;

	// Use this for initialization
	public void Start ()
	{
		// A zero or negative speed would stall or reverse the walk, so it falls back to 1.
		if (speed <= 0f) speed = 1f;
		// Orders the limits, for example limx1=4 and limx2=-2 give xMin=-2 and xMax=4; equal
		// limits make both the same value.
		if (limx1 < limx2)
		{
			xMax = limx2;
			xMin = limx1;
		}
		else
		{
			xMax = limx1;
			xMin = limx2;
		}
		// Starts walking toward negative x; unlike the other walker, the skeleton's flip is left
		// as it was.
		dir = -1;
		animator = gameObject.GetComponent<Animator>();
		skelAnim = animator.GetComponent<Spine.Unity.SkeletonAnimation>();
		fsm = FSM.Walk;
	}	

	// Update is called once per frame
	void Update ()
	{
		// Layer 0 is read every frame so that Idle and Flip can tell when the Animator has moved
		// on.
		AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);
		switch (fsm)
		{
			case FSM.Catch:
				lapsCatch -= Time.deltaTime;
				if (lapsCatch < 0f)
				{
					// The collider that HitJack turned off comes back only when the 1.25 seconds
					// run out, so the object can't be hit again while in Catch.
					gameObject.GetComponent<SphereCollider>().enabled = true;
					fsm = lastFsm;
				}
				break;
			case FSM.DeathA:
				break;
			case FSM.DeathB:
				break;
			case FSM.DeathC:
				break;
			case FSM.Idle:
				// Walking resumes only after the Animator reaches Flip and then Walk, so the
				// object stands still while turning.
				if (stateInfo.fullPathHash == FlipState)
				{
					fsm = FSM.Flip;
				}
				break;
			case FSM.Idle2:
				break;
			case FSM.Idle3:
				break;
			case FSM.Idle4:
				break;
			case FSM.Flip:
				if (stateInfo.fullPathHash == WalkState)
				{
					fsm = FSM.Walk;
				}
				break;
			case FSM.Walk:
				// A crossed limit snaps x back onto it, reverses dir and starts the idle sound for
				// the turn; for example, x=4.05 with xMax=4 becomes 4 and dir goes from +1 to -1.
				if (gameObject.transform.position.x > xMax)
				{
					gameObject.transform.position = new Vector3(xMax,gameObject.transform.position.y,gameObject.transform.position.z);
					animator.SetTrigger(FlipStateTrigger);
					dir *= -1f;
					AudioIG_Rat_Idle.PlayScheduled(AudioSettings.dspTime);
					fsm = FSM.Idle;
				}
				else if (gameObject.transform.position.x < xMin)
				{
					gameObject.transform.position = new Vector3(xMin,gameObject.transform.position.y,gameObject.transform.position.z);
					animator.SetTrigger(FlipStateTrigger);
					dir *= -1f;
					AudioIG_Rat_Idle.PlayScheduled(AudioSettings.dspTime);
					fsm = FSM.Idle;
				}
				else
				{
					// The idle sound from a turn is cut as soon as walking resumes.
					if (AudioIG_Rat_Idle.isPlaying)
					{
						AudioIG_Rat_Idle.Stop();
					}
					// The extra 1.5 factor makes this walker faster: with speed 1 and deltaTime
					// 0.02 it moves 0.03 in one frame.
					gameObject.transform.Translate(new Vector3(Time.deltaTime * dir * speed * 1.5f,0,0));
				}
				break;
		}
	}
	
	/// <summary>
	/// Only a walking object reacts: it fires the catch animation, plays the hit sound unless it is
	/// already playing, turns off its collider and pauses in Catch for 1.25 seconds; the result
	/// tells whether it reacted.
	/// </summary>
	public bool HitJack()
	{
		if (fsm == FSM.Walk)
		{
			animator.SetTrigger(CatchStateTrigger);
			if (!AudioIG_JB_Hit.isPlaying)
				AudioIG_JB_Hit.PlayScheduled(AudioSettings.dspTime);
			lapsCatch = 1.25f;
			gameObject.GetComponent<SphereCollider>().enabled = false;
			lastFsm = fsm;
			fsm = FSM.Catch;
			return true;//die !
		}
		else
		{
			return false;//do nothing
		}
	}
	
	public void sprotch(float aimx)
	{
		// Does nothing once in a death state; otherwise it turns off the LightCatcher and the
		// collider, snaps x to aimx and starts one of three death animations.
		if (fsm != FSM.DeathA && fsm != FSM.DeathB && fsm != FSM.DeathC)
		{
			gameObject.GetComponent<LightCatcher>().enabled = false;
			gameObject.GetComponent<LightCatcher>().bTurnOff = true;
			gameObject.GetComponent<SphereCollider>().enabled = false;
			aimedX = aimx;
			gameObject.transform.position = new Vector3(aimedX,gameObject.transform.position.y,gameObject.transform.position.z);
			// With int bounds Random.Range excludes 3, so 0, 1 and 2 each choose a death with
			// equal odds.
			switch (Random.Range(0,3))
			{
			case 0:{
					fsm = FSM.DeathA;
					animator.SetTrigger(DeathAStateTrigger);
				}break;
			case 1:{
					fsm = FSM.DeathB;
					animator.SetTrigger(DeathBStateTrigger);
				}break;
			default:{
					fsm = FSM.DeathC;
					animator.SetTrigger(DeathCStateTrigger);
				}break;
			}
			AudioIG_Piege_ClacSaleRat.PlayScheduled(AudioSettings.dspTime);
		}
	}
}
