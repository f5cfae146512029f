/*
 * Moves an object back and forth between two x limits through a small state machine kept in step
 * with an Animator. Start orders the limits and flips the skeleton. Update walks the object; at a
 * limit it clamps x, reverses dir and fires the flip trigger, then waits for the Animator to pass
 * through Flip into Walk before moving again. HitJack pauses a walking object in Catch for 1.25
 * seconds, and sprotch sends it to a random death state that Update never leaves.
 */
using UnityEngine;
public class moveGardeChat : MonoBehaviour
{
	/// <summary>
	/// Seconds Update stays idle, counted down only while EngineJackBarau._fsm is InCinematic;
	/// outside a cinematic the object moves even if time remains.
	/// </summary>
	public float waitAtStart;
	float xMin,xMax;
	static string WalkStateTrigger="TriggerWalk";
	/// <summary>
	/// Full-path hashes are compared with AnimatorStateInfo.fullPathHash, while the string triggers
	/// beside them are passed to SetTrigger.
	/// </summary>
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
	/// Script-side state: in Update only Walk, Idle, Flip and Catch do anything, and the other
	/// states hold until changed from outside.
	/// </summary>
	public enum FSM {Walk=0, Flip, Idle, Idle2, Idle3, Idle4,
		DeathA, DeathB, DeathC,
		Catch}
	public Animator animator;
	public Spine.Unity.SkeletonAnimation skelAnim;
	public FSM fsm;
	/// <summary>
	/// Either -1 or +1; it multiplies speed so that Translate moves left or right.
	/// </summary>
	public float dir;
	public float limx1;
	public float limy1;
	public float limx2;
	public float limy2;
	public float speed;
	public AudioSource AudioIG_Chat_Idle;
	public AudioSource AudioIG_Piege_ClacSaleChat;
	public AudioSource AudioIG_JB_Hit;
	/// <summary>
	/// Seconds left in Catch; HitJack sets it to 1.25.
	/// </summary>
	float lapsCatch;
	/// <summary>
	/// State to restore when Catch ends; HitJack enters Catch only from Walk, so this holds Walk.
	/// </summary>
	FSM lastFsm;
	public float aimedX;
	
	// Use this for initialization
	public void Start ()
	{
		// A zero or negative speed would stall or reverse the walk, so it falls back to 1.
		if (speed <= 0f) speed = 1f;
		// Sorts the limits so that xMin <= xMax whatever order they were set in; for example,
		// limx1=5 and limx2=-3 give xMin=-3 and xMax=5.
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

		// Starts walking toward negative x with the skeleton flipped on X.
		dir = -1;
		animator = gameObject.GetComponent<Animator>();
		// The SkeletonAnimation is taken from the same game object as the Animator.
		skelAnim = animator.GetComponent<Spine.Unity.SkeletonAnimation>();
		skelAnim.skeleton.FlipX = true;
		fsm = FSM.Walk;
	}	

	// Update is called once per frame
	void Update ()
	{
		if (EngineJackBarau._fsm == EngineJackBarau.FSM.InCinematic && waitAtStart > 0f)
		{
			waitAtStart -= Time.deltaTime;
			return;
		}

		// Layer 0 is read every frame so that Idle and Flip can tell when the Animator has moved
		// on.
		AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);
		switch (fsm)
		{
			case FSM.Catch:
				lapsCatch -= Time.deltaTime;
				if (lapsCatch < 0f)
				{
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
				// After the flip trigger, walking resumes only once the Animator has reached Flip
				// and then Walk, so the object stands still during the turn.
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
				// A crossed limit snaps x back onto it before turning, so overshoot never builds
				// up; for example, x=-3.02 with xMin=-3 is set to -3 and dir goes from -1 to +1.
				if (gameObject.transform.position.x > xMax)
				{
					gameObject.transform.position = new Vector3(xMax,gameObject.transform.position.y,gameObject.transform.position.z);
					animator.SetTrigger(FlipStateTrigger);
					dir *= -1f;
					fsm = FSM.Idle;
				}
				else if (gameObject.transform.position.x < xMin)
				{
					gameObject.transform.position = new Vector3(xMin,gameObject.transform.position.y,gameObject.transform.position.z);
					animator.SetTrigger(FlipStateTrigger);
					dir *= -1f;
					fsm = FSM.Idle;
				}
				else
				{
					// Between the limits the idle sound is stopped and x moves by
					// deltaTime*dir*speed, for example 0.02*-1*1 = -0.02 in one frame.
					if (AudioIG_Chat_Idle.isPlaying)
					{
						AudioIG_Chat_Idle.Stop();
					}
					gameObject.transform.Translate(new Vector3(Time.deltaTime * dir * speed,0,0));
				}
				break;
		}
	}
	
	/// <summary>
	/// Only a walking object reacts: it fires the catch animation, plays the hit sound unless it is
	/// already playing, and pauses in Catch for 1.25 seconds; the result tells whether it reacted.
	/// </summary>
	public bool HitJack()
	{
		if (fsm == FSM.Walk)
		{
			animator.SetTrigger(CatchStateTrigger);
			if (!AudioIG_JB_Hit.isPlaying)
				AudioIG_JB_Hit.PlayScheduled(AudioSettings.dspTime);
			lapsCatch = 1.25f;
			lastFsm = fsm;
			fsm = FSM.Catch;
			return true;//die !
		}
		else
		{
			return false;//do nothing
		}
	}

	/// <summary>
	/// Does nothing once in a death state; otherwise it turns off the LightCatcher and the
	/// collider, snaps x to aimx and starts one of three death animations.
	/// </summary>
	public void sprotch(float aimx)
	{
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
			AudioIG_Piege_ClacSaleChat.PlayScheduled(AudioSettings.dspTime);
		}
	}
}
