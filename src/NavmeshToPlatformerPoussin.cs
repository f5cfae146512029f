/*
 * Controls a follower creature whose movement comes from a navmesh marker (tObjOnNavMesh) while it
 * is drawn in the 2D plane, since LateUpdate copies the marker's x,z to the object's x,y. A
 * three-state FSM drives it. Alive runs the timers, skin changes and idle or flip animator
 * triggers. Dying runs a one-time death setup that hands the object to a Rigidbody. Escaping only
 * keeps the position in sync. The follow chain lives in tPlatformAmIFollowing and
 * tPlatformIsFollowingMyTail, which LightCatcher edits, and a coroutine walks up the chain to
 * choose the skin.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

/// <summary>
/// Navmesh to platformer poussin.
/// </summary>
public class NavmeshToPlatformerPoussin : MonoBehaviour {

	public bool bSafe;
	public bool flippedLeft;
	public Transform tObjOnNavMesh;
	public Transform tPlatformIsFollowingMyTail;
	public Transform tPlatformAmIFollowing;
	public float lapsNextCatchable;
	public JackBarauController JBC;
	public Animator animator;
	public SkeletonAnimation skelAnim;
	public Spine.Slot slot;

	public static int _nbPoussinsAtStart = 0;
	/// <summary>
	/// Shared by all instances: the first counts every Start, and the second also drops by one on
	/// each death.
	/// </summary>
	public static int _nbPoussinsRef = 0;

	public AudioSource AudioIG_Poussin_Dead;
	public AudioSource AudioIG_Poussin_WakeUp;
	public AudioSource AudioIG_Poussin_Piaille;
	public enum FSMPoussin
	{
		Alive,
		Dying,
		Escaping
	}
	public FSMPoussin fsm;
	public bool bDieInit;
	public float lapsBeforeJackCanCatchIt;
	public float a;
	public float nextIdle3;
	public float nextIdle1or2;
	Vector3 oldPos;
	Vector3 velocity;
	float gravity = -0.981f;
	public bool bSprotch;

	Transform oldAmIFollowing;
	public int oldDir = -1;


	public int priorityCatched;

	/// <summary>
	/// Start swaps these two so the first UpdateAlive sees a difference and applies the skin
	/// through the usual path.
	/// </summary>
	public string oldstrret = "Bebe_seul";
	public string strret = "Bebe_capture";


	static string FlipStateTrigger = "TriggerFlip";
	static int FlipState = Animator.StringToHash("Base Layer.Flip");
	static string IdleStateTrigger = "TriggerIdle1";
	static int Fly_idleState = Animator.StringToHash("Base Layer.Fly_idle1");
	static string Idle2StateTrigger = "TriggerIdle2";
	static int Fly_idle2State = Animator.StringToHash("Base Layer.Fly_idle2");
	static string Idle3StateTrigger = "TriggerIdle3";
	static int Fly_idle3State = Animator.StringToHash("Base Layer.Fly_idle3");
	static int SleepState = Animator.StringToHash("Base Layer.Sleep");
	static string WakeUpStateTrigger = "TriggerWakeUp";
	static int WakeUpState = Animator.StringToHash("Base Layer.WakeUp");
	static string DeathStateTrigger = "TriggerDeath";
	static int DeathState = Animator.StringToHash("Base Layer.Death");
	static string DeathSprotchStateTrigger = "TriggerSprotch";
	static int DeathSprotchState = Animator.StringToHash("Base Layer.DeathLand");
	static string FlyHappyStateTrigger = "TriggerFlyHappy";
	static int FlyHappyState = Animator.StringToHash("Base Layer.FlyHappy");

    private void Start()
    {
		_nbPoussinsAtStart++;
		_nbPoussinsRef++;

		bSafe = false;
		tPlatformIsFollowingMyTail = null;
		animator = GetComponent<Animator>();
		skelAnim = animator.GetComponent<SkeletonAnimation>();
		flippedLeft = true;
		nextIdle3 = 10;
		nextIdle1or2 = 5;
		oldAmIFollowing = null;
		skelAnim.skeleton.SetSkin("Bebe_seul");
		skelAnim.skeleton.FlipX = false;
		JBC = GameObject.Find("JackPlatform").GetComponent<JackBarauController>();
		priorityCatched = -1;

		slot = skelAnim.skeleton.FindSlot("Halo");

		oldstrret = "Bebe_capture";
		strret = "Bebe_seul";

		fsm = FSMPoussin.Alive;
    }

	private void Update()
	{
		switch(fsm)
		{
		case FSMPoussin.Alive:
			UpdateAlive ();
			break;
		case FSMPoussin.Dying:
			// bDieInit makes the death setup run once; LightCatcher clears it when it sends a
			// creature to Dying.
			if(!bDieInit)
			{
				print("dying...");
				bDieInit = true;
				animator.SetTrigger(DeathStateTrigger);
				StartCoroutine(plombe());
				_nbPoussinsRef--;
				AudioIG_Poussin_Dead.PlayScheduled(AudioSettings.dspTime);
			}
			break;
		case FSMPoussin.Escaping:
			break;
		}
		// Finite-difference velocity in units per second; for example, 0.1 moved in 0.02 s gives
		// 5. plombe hands the last value to the Rigidbody.
		velocity = (gameObject.transform.position - oldPos) / Time.deltaTime;
		oldPos = gameObject.transform.position;
	}

	public IEnumerator plombe()
	{
		Rigidbody rb = gameObject.AddComponent<Rigidbody>();
		// Freezing z and rotation keeps the fall in the 2D plane; LateUpdate leaves Dying objects
		// alone, so physics moves them.
		rb.constraints = RigidbodyConstraints.FreezePositionZ |RigidbodyConstraints.FreezeRotation;
		rb.velocity = velocity;
		bSprotch = false;
		
		SphereCollider col = gameObject.AddComponent<SphereCollider>();
		col.radius = 0.4f;
		gameObject.layer = LayerMask.NameToLayer("LayerDead");
		yield return null;
	}
	
	void OnTriggerEnter(Collider coll)
	{
		// Only the first hit on an object whose name contains Collision plays the landing death.
		if(fsm == FSMPoussin.Dying && !bSprotch && coll.gameObject.name.Contains("Collision"))
		{
			bSprotch = true;
			animator.SetTrigger(DeathSprotchStateTrigger);
		}
	}

	public void changeMood(Transform tWho)
	{
		StartCoroutine("changemoodIte", tWho);
	}

	/// <summary>
	/// Picks a skin from whoever this creature follows. For another creature it recurses to that
	/// one's leader, so if Jack leads A and A leads B, B ends with Bebe_Jack.
	/// </summary>
	public IEnumerator changemoodIte(Transform tWho)
	{
		while(JackBarauController._bCalculating)
		{
			Debug.Log("droomdelilah...");
			yield return null;
		}

		if(tWho == null)
		{
			strret = "Bebe_seul";
		}
		else if(tWho.gameObject.name == "JackPlatform")
		{
			strret = "Bebe_Jack";

		}
		else if(tWho.gameObject.name.Contains("Rat"))
		{
			strret = "Bebe_capture";

			
		}
		else if(tWho.gameObject.name.Contains("Lampe"))
		{
			strret = "Bebe_seul";
			
		}
		else if(tWho.gameObject.name.Contains("PetrelBarauFlyPlatform"))
		{
			// A creature that follows itself gets the plain skin instead of recursing.
			if(tWho.gameObject != gameObject)
				StartCoroutine("changemoodIte", tWho.gameObject.GetComponent<NavmeshToPlatformerPoussin>().tPlatformAmIFollowing);
			else
			{
				print("moudwa..." + tWho.gameObject.name);
				strret = "Bebe_seul";
			}
		}
		else
		{
			print("moudwa..." + tWho.gameObject.name);
			strret = "Bebe_seul";
		}


	}

	public void UpdateAlive()
	{


		if(lapsBeforeJackCanCatchIt > 0)
		{
			lapsBeforeJackCanCatchIt -= Time.deltaTime;
			if(lapsBeforeJackCanCatchIt < 0)
				lapsBeforeJackCanCatchIt = 0;
		}
		if(lapsNextCatchable > 0)
		{
			lapsNextCatchable -= Time.deltaTime;
			if(lapsNextCatchable < 0)
				lapsNextCatchable = 0;
		}



		// Sets the skin only when it changes and never to an empty name.
		if(oldstrret != strret && strret != string.Empty)
		{
			Debug.Log("from:" + oldstrret + " to:" + strret);
			oldstrret = strret;
			skelAnim.skeleton.SetSkin(oldstrret);
		}
		if(oldAmIFollowing != tPlatformAmIFollowing)
		{
			changeMood(tPlatformAmIFollowing);
			oldAmIFollowing = tPlatformAmIFollowing;
		}



		AnimatorStateInfo currentState = animator.GetCurrentAnimatorStateInfo(0);
		// Sleep skips the idle and flip logic; the WakeUp and Flip states do nothing here.
		if(currentState.fullPathHash == SleepState)
		{
			return;
		}
		else if(currentState.fullPathHash == WakeUpState)
		{
			
		}
		else if (currentState.fullPathHash == FlipState)
		{
			
		}
		
		else if(currentState.fullPathHash == Fly_idleState || 
		        currentState.fullPathHash == Fly_idle2State ||
		        currentState.fullPathHash == Fly_idle3State)
		{
			nextIdle3-=Time.deltaTime;
			if(nextIdle3 < 0)
			{
				// Idle3 fires every 10 to 20 seconds of idle time; otherwise facing and the
				// shorter idles are checked.
				nextIdle3 = Random.Range(10f, 20f);
				animator.SetTrigger(Idle3StateTrigger);
			}
			else
			{
				a = tObjOnNavMesh.transform.eulerAngles.y;
				
				// Facing follows the marker's yaw: 200–330 degrees flips left, 30–160 flips right,
				// and yaw in the gaps keeps the current side. Example: yaw 250 while facing right
				// triggers Flip.
				if(!flippedLeft && a > 200 && a < 330)
				{
					animator.SetTrigger(FlipStateTrigger);
					flippedLeft = true;
				}
				else if(flippedLeft && a < 160 && a>30)
				{
					animator.SetTrigger(FlipStateTrigger);
					flippedLeft = false;
					
				}
				else
				{
					nextIdle1or2 -= Time.deltaTime;
					if(nextIdle1or2 < 0)
					{
						nextIdle1or2 = Random.Range(5f, 10f);
						// Integer Random.Range excludes the max, so this is 0 or 1 with equal
						// chance.
						int ran = Random.Range(0,2);
						if(ran == 0)
							animator.SetTrigger(IdleStateTrigger);
						else
							animator.SetTrigger(Idle2StateTrigger);
					}
				}
			}
		}


	}
	void LateUpdate() 
	{
		switch(fsm)
		{
		case FSMPoussin.Alive:
			// Navmesh x,z become screen x,y; rotation is reset so the agent's turning never
			// rotates the sprite.
			gameObject.transform.position = new Vector3(tObjOnNavMesh.position.x, tObjOnNavMesh.position.z, 0);
			gameObject.transform.rotation = Quaternion.identity;
			
			break;
		case FSMPoussin.Escaping:
			gameObject.transform.position = new Vector3(tObjOnNavMesh.position.x, tObjOnNavMesh.position.z, 0);
			gameObject.transform.rotation = Quaternion.identity;

			break;
		case FSMPoussin.Dying:
			break;
		default:

			break;
		}

	}

	/// <summary>
	/// LightCatcher uses this to hand a creature to a new leader, setting the chain link and the
	/// MoveTo goal together.
	/// </summary>
	public void forceMeToFollowAnother(Transform platf, Transform navm)
	{
		tPlatformAmIFollowing = platf;
		tObjOnNavMesh.gameObject.GetComponent<MoveTo>().goal = navm;
	}

	public void Catch(int priority)
	{
		// Records the priority for later LightCatcher checks; wakes the creature and plays its
		// sound only from Sleep.
		priorityCatched = priority;
		AnimatorStateInfo currentState = animator.GetCurrentAnimatorStateInfo(0);
		if(currentState.fullPathHash == SleepState)
		{
			animator.SetTrigger(WakeUpStateTrigger);
			AudioIG_Poussin_WakeUp.PlayScheduled(AudioSettings.dspTime);
		}
	}

	public void Touched()
	{
	}
	public void Escape()
	{
		
		EscapeAll(gameObject.transform);
		// Only this creature is marked Escaping; the others in its chain just get the FlyHappy
		// trigger.
		fsm = FSMPoussin.Escaping;
	}

	public void EscapeAll(Transform tWho)
	{
		// Walks down the follower chain, triggering FlyHappy on each creature, and stops at null,
		// at a non-creature, or when the next follower is this object.
		if(tWho == null)
			return;
		if(tWho.gameObject.name.Contains("PetrelBarauFlyPlatform"))
		{
			tWho.gameObject.GetComponent<NavmeshToPlatformerPoussin>().animator.SetTrigger(FlyHappyStateTrigger);
			if(gameObject.transform == tWho.gameObject.GetComponent<NavmeshToPlatformerPoussin>().tPlatformIsFollowingMyTail)
				return;
			EscapeAll(tWho.gameObject.GetComponent<NavmeshToPlatformerPoussin>().tPlatformIsFollowingMyTail);
		}
		else
			return;
	}

	public void PoussinPiaille()
	{
		AudioIG_Poussin_Piaille.PlayScheduled(AudioSettings.dspTime);
	}
}
