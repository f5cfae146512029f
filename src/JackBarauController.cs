/*
 * Drives the player character of a side-view flying level. Holding the mouse or touch sets
 * horizontal and upward velocity, gravity and a CharacterController move the body, and Animator
 * triggers plus a Spine skeleton flip show the fly, fall, land, flip and hit states. Each Update
 * runs input, movement and animation, while the static _fsm and EngineJackBarau's state machine
 * pass control back and forth around cinematics that an Animator bool signals. OnTriggerEnter
 * starts a short knockback that Update consumes through lapsNextPush, bHitStart and bHitMiddle.
 * LateUpdate pins the body to z = 0, mirrors it onto a navmesh proxy and counts the tail chain
 * into the static _nbPoussins that Update displays.
 */
using UnityEngine;
using UnityEngine.UI;

using Spine;
using Spine.Unity;

using System;
using UnityEngine.SceneManagement;

/// <summary>
/// Start fetches the CharacterController with GetComponent and Update moves through it every frame,
/// so the attribute makes sure one is present.
/// </summary>
[RequireComponent(typeof(CharacterController))]

	public class JackBarauController : MonoBehaviour {

		
		/// public states
		
			private static string FallStateTrigger = "TriggerFall";
			/// <summary>
			/// These names must match Animator parameters. Update resets the competing triggers
			/// before setting one, so a stale trigger cannot fire a second transition later.
			/// </summary>
			private static string FlyStateTrigger = "TriggerFly";
			private static string IdleStateTrigger = "TriggerIdle";
			private static string Idle2StateTrigger = "TriggerIdle2";
			private static string Idle3StateTrigger = "TriggerIdle3";
			private static string WinStateTrigger = "TriggerWin";
			private static string LooseStateTrigger = "TriggerLoose";
			private static string LandStateTrigger = "TriggerLand";
			private static string FlipStateTrigger = "TriggerFlip";
			private static string HitStateTrigger = "TriggerHit";

		//ENGINE
			public static string BlablaStateBool = "BoolBlabla";
			/// <summary>
			/// Within this class only BlablaStateBool is read, as the flag that a dialogue
			/// cinematic is running.
			/// </summary>
			public static string Blabla1StateTrigger = "TriggerBlabla1";
			public static string Blabla2StateTrigger = "TriggerBlabla2";
			public static string Blabla3StateTrigger = "TriggerBlabla3";
			public static string Blabla4StateTrigger = "TriggerBlabla4";
			public static string Blabla5StateTrigger = "TriggerBlabla5";
			public static string Blabla6StateTrigger = "TriggerBlabla6";
			public static string BlablaPauseStateTrigger = "TriggerBlablaPause";
			
			public static string WaitWinOrLooseStateBool = "BoolWaitWinOrLoose";


		// out
			public static int _NbTotPetrel;
		// local
			public Text score;
			public Text numLevel;
			public static Image _bottleFound;
			
		// out
			public static int _nbBarau=0;
			public int oldNbBarau=0;
			
			public static int _nbBourbon=0;
			public int oldNbBourbon=0;
			
			/// <summary>
			/// LateUpdate writes _nbPoussins from the tail walk. Update compares it and the
			/// reference count against the _old copies, so the score text is rebuilt only when
			/// either one changes.
			/// </summary>
			public static int _nbPoussins=0;
			public static int _oldNbPoussins=0;
			public static int _oldNbPoussinsRef=0;
			
		// local
			public Camera cam;

			/// <summary>
			/// Start snaps the size to camMaxOrthoSize and targets camMinOrthoSize, so each level
			/// opens zoomed out and Update eases it in.
			/// </summary>
			public float camMinOrthoSize;
			public float camMaxOrthoSize;
			public float camWantedOrthoSize;
			public float camActualOrthoSize;
			public float percentCam;
            

			public Transform anchorOwn; 
		// out
			public static Transform _anchorPreviousTail;

			public Vector3 posTouch;

			public float percentTouchHeight;
			public float percentTouchWidth;

			/// <summary>
			/// This is the horizontal speed at full input. Outside a knockback the x velocity works
			/// out to walkSpeed * newX.
			/// </summary>
			public float walkSpeed;
		// local
			public float gravity;
			/// <summary>
			/// Start copies this from flySpeedRef, and fly interrupts restore it. Upward touch
			/// speed is flySpeed scaled by the touch height.
			/// </summary>
			private float flySpeed;
			public float flySpeedRef = 9;
			/// <summary>
			/// Each frame the screen is held pushes flyEndTime this far ahead, so the interrupt
			/// branch runs only within flyDuration seconds after release.
			/// </summary>
			public float flyDuration = 0.5f;
		//local
			public Transform graphicsRoot;
			public Animator animator;
			public SkeletonAnimation skelAnim;

		// local
			private CharacterController controller;
			private Vector2 velocity = Vector2.zero;
			private Vector2 lastVelocity = Vector2.zero;
			private bool lastGrounded;
			private Quaternion flippedRotation = Quaternion.Euler(0, 180, 0);
			private float flyEndTime;
			private bool flyInterrupt;

			public bool bFlipXAtStart = false;


			/// <summary>
			/// This is the Hat_Front bone. LateUpdate adds its world offset when placing the
			/// navmesh proxy.
			/// </summary>
			public Bone bo;

			/// <summary>
			/// This child is the ConstrainedCamera target, kept 4 units above the body in
			/// LateUpdate.
			/// </summary>
			private Transform tHeadTargetForCam;

		// local -> audio
			public AudioSource AudioIG_JB_Flap;
			public AudioSource AudioIG_JB_Land;
			public AudioSource IG_JingleLoose;
			public AudioSource IG_JingleWin;

		//OUT
			public enum FSM
			{	
				InGame,
				InCinematic
			}
			public static FSM _fsm;

			/// <summary>
			/// These flags are raised by a hit and by the end of its knockback. Update consumes
			/// each once, to fire the Fly and then the Fall trigger.
			/// </summary>
			public bool bHitStart = false;
			public bool bHitMiddle = false;

			public int temoin = 0;

			/// <summary>
			/// newX is this frame's horizontal input, or the knockback offset, and 0 when there is
			/// none. oldX keeps the last non-zero value, so the facing survives frames without
			/// input.
			/// </summary>
			public float newX;
			public float oldX;
			public int nbflip =0;

		public Transform tPlatformIsFollowingMyTail;
		/// <summary>
		/// This holds the seconds of knockback left. While above zero it overrides touch input, and
		/// on reaching zero Update sets bHitMiddle.
		/// </summary>
		public float lapsNextPush = 0;
		/// <summary>
		/// This is the offset from the hitting enemy to this body. Its x, clamped to at least 0.5
		/// in size, becomes newX during the knockback.
		/// </summary>
		public Vector3 v3RatJack;
		public Transform tObjOnNavMesh;
		public bool bVerue15 = false;

		public static bool _bCalculating = false;
		/// <summary>
		/// This is the step budget for the recursive tail walk, reset to 10 per reference petrel
		/// each LateUpdate.
		/// </summary>
		public int maxLoop = 0;
		public int preCalcNbPoussin = 0;



        void Start()
		{
            controller = this.GetComponent<CharacterController>();
			this.controller.detectCollisions = true;
			
			_NbTotPetrel = 10;
			percentCam = 0;
			cam = Camera.main;
			tHeadTargetForCam =  this.gameObject.transform.Find("tHeadTargetForCam");
			cam.gameObject.GetComponent<ConstrainedCamera>().target = tHeadTargetForCam;
			cam.orthographicSize = camActualOrthoSize = camMaxOrthoSize;
			camWantedOrthoSize = camMinOrthoSize;
			_oldNbPoussinsRef = _oldNbPoussins = _nbPoussins = 0;
			_nbBarau = oldNbBarau = 0;
			_nbBourbon = oldNbBourbon = 0;
			// Until something replaces it, the last tail anchor is this character's own anchor.
			// Update restores this whenever the static becomes null.
			_anchorPreviousTail = anchorOwn;
			
			score = GameObject.Find("NbPetrels").GetComponent<Text> ();
			if(score!=null)
			{
				score.text="";
				_bottleFound = score.transform.Find("bottleFound").gameObject.GetComponent<Image>();
				_bottleFound.gameObject.SetActive(false);
			}

			numLevel = GameObject.Find("NumLevel").GetComponent<Text> ();
			if (simpleTestFirstTime._bFrench)
			{
				// The build index minus 4 gives the displayed level number; for example, scene
				// index 7 shows "Level 3".
				numLevel.text = "Niveau "+(SceneManager.GetActiveScene().buildIndex-4);
			}
			else
			{
				numLevel.text = "Level "+(SceneManager.GetActiveScene().buildIndex-4);
			}
			
			bHitStart = false;
			bHitMiddle = false;
			
			animator = this.gameObject.GetComponent<Animator> ();
				animator.SetTrigger(FallStateTrigger);
			
			if (skelAnim == null) {
				skelAnim = animator.GetComponent<SkeletonAnimation>();
			}

			// FlipX true is paired with a positive oldX and false with a negative one, the same
			// pairing enforced at the end of Update, so the starting facing is not flipped on the
			// first frame.
			if (bFlipXAtStart) {
				skelAnim.skeleton.FlipX = true;
				oldX = 1;
			} else {
				skelAnim.skeleton.FlipX = false;
				oldX = -1;
			}

			flySpeed = flySpeedRef;
			
			bo = skelAnim.skeleton.FindSlot("Hat_Front").Bone;

			_fsm = FSM.InGame;
		}

		void Update()
		{
			// Returning first freezes the knockback timer, movement and animation while paused.
			if(Pause._bPaused)
			{
				return;
			}

			if( lapsNextPush > 0)
			{
				lapsNextPush -=Time.deltaTime;
				if(lapsNextPush <=0)
				{
					lapsNextPush = 0;
					bHitMiddle = true;
				}
			}
			
			if(_anchorPreviousTail==null)
			{
				_anchorPreviousTail = anchorOwn;
			}
			
			// The text also refreshes when the reference total changes, since it shows "count /
			// total".
			if(_oldNbPoussins!= _nbPoussins || _oldNbPoussinsRef != NavmeshToPlatformerPoussin._nbPoussinsRef )
			{
				_oldNbPoussins = _nbPoussins;
				_oldNbPoussinsRef = NavmeshToPlatformerPoussin._nbPoussinsRef;
				if(score!=null)
				{
					score.text="";
					// Singular wording is used for 0 or 1 and plural above that; for example, 3 of
					// 5 shows "3 / 5 petrels".
					if(_oldNbPoussins <= 1)
					{
						if(_oldNbPoussins > 0)
						{
							if (simpleTestFirstTime._bFrench)
							{
								score.text = _oldNbPoussins+" / "+NavmeshToPlatformerPoussin._nbPoussinsRef+" pétrel";
							}
							else
							{
								score.text = _oldNbPoussins+" / "+NavmeshToPlatformerPoussin._nbPoussinsRef+" petrel";
							}
						}
						else if (simpleTestFirstTime._bFrench)
						{
							score.text = "0 / "+NavmeshToPlatformerPoussin._nbPoussinsRef+" pétrel";
						}
						else
						{
							score.text = "0 / "+NavmeshToPlatformerPoussin._nbPoussinsRef+" petrel";
						}
					}
					else if(_oldNbPoussins> 1)
					{
						if (simpleTestFirstTime._bFrench)
						{
							score.text = _oldNbPoussins+" / "+NavmeshToPlatformerPoussin._nbPoussinsRef+" pétrels";
						}
						else
						{
							score.text = _oldNbPoussins+" / "+NavmeshToPlatformerPoussin._nbPoussinsRef+" petrels";
						}
					}
				}
			}
			
			if(camActualOrthoSize!=camWantedOrthoSize)
			{
				// Lerping by deltaTime * 10 closes about a sixth of the remaining gap per frame at
				// 60 fps, an exponential ease toward the wanted size.
				camActualOrthoSize = Mathf.Lerp(camActualOrthoSize, camWantedOrthoSize, Time.deltaTime * 10);
				cam.orthographicSize = camActualOrthoSize;
			}

			newX = 0;
			bool bAttachingTouch = false;
			
			switch (_fsm) {
				case FSM.InCinematic:
				{
					// The cinematic ends once the Animator bool drops. The engine is told only
					// once, because of its GetOutOfCinematic check, and control returns to InGame.
					if(!animator.GetBool(BlablaStateBool) && EngineJackBarau._fsm!=EngineJackBarau.FSM.GetOutOfCinematic)
					{
						EngineJackBarau._lapsBeforeExitLevelAfterCinematic = 0;
						EngineJackBarau._fsm = EngineJackBarau.FSM.GetOutOfCinematic;
						_fsm = FSM.InGame;
					}
					// There is no horizontal input here, and flyInterrupt makes any rising
					// velocity decay.
					newX = 0;
					flyInterrupt = true;
					if (Time.time < flyEndTime) {
						flyInterrupt = true;
						flySpeed = flySpeedRef;
					}
				}
				break;
				
				default:
				{
					// Classic control-based input
					if(EngineJackBarau._fsm!=EngineJackBarau.FSM.FadeIn && EngineJackBarau._fsm!=EngineJackBarau.FSM.FadeOut)
					{
						// During fades the held button is ignored, so bAttachingTouch stays false
						// and no flight starts.
						bAttachingTouch = Input.GetMouseButton(0);
					}
					
					// Entering a cinematic takes priority over both the knockback and touch input.
					if(EngineJackBarau._fsm == EngineJackBarau.FSM.InGame && animator.GetBool(BlablaStateBool))
					{
						EngineJackBarau._fsm = EngineJackBarau.FSM.InCinematic;
						_fsm = FSM.InCinematic;
					}
					else if(lapsNextPush > 0)
					{
						// The knockback ignores touch: it pushes sideways along the enemy offset
						// with a small upward lift of a third of flySpeedRef.
						newX = v3RatJack.x;
							velocity.y = flySpeedRef/3;
					}
					else if (bAttachingTouch)
					{

						posTouch =Input.mousePosition;

						// Clamping keeps a press outside the window from giving percentages beyond
						// 0..1.
						posTouch.x=Mathf.Clamp(posTouch.x, 0, Screen.width);
						posTouch.y=Mathf.Clamp(posTouch.y, 0, Screen.height);
						posTouch.z=10;

						percentTouchWidth = Mathf.Clamp01(posTouch.x/Screen.width);
						percentTouchHeight = Mathf.Clamp01(posTouch.y/Screen.height);

						// The middle of the screen gives 0, and the outer quarters saturate. For
						// example, 60% of the width gives 2 * 0.2 = 0.4, and 75% or more gives 1.
						newX = Mathf.Clamp((2 * (percentTouchWidth* 2 - 1)), -1, 1);
						// Touching the upper half gives full flySpeed, and lower touches scale
						// down linearly; for example, 25% height gives half. The value is never
						// negative.
						velocity.y = flySpeed * Mathf.Clamp((2 * percentTouchHeight), -1, 1);
				
				
						flyEndTime = Time.time + flyDuration;
						if (!AudioIG_JB_Flap.isPlaying) {
							AudioIG_JB_Flap.PlayScheduled(AudioSettings.dspTime);
						}

					}
					else if (Time.time < flyEndTime)
					{
						// Within flyDuration after release, the interrupt branch brakes the climb
						// instead of letting it coast.
						flyInterrupt = true;
						flySpeed = flySpeedRef;
					}
				}
				break;
			}
			
			if(newX != 0)
			{
					if(lapsNextPush > 0)
					{
						// During a knockback the speed shrinks with the remaining time; for
						// example, walkSpeed 4 with 0.25 s left gives 5, then the sign of newX
						// sets the direction.
						velocity.x = walkSpeed * (1+lapsNextPush);
					}
					else
					{
						// Multiplying by Sign(newX) here and again below gives walkSpeed * newX
						// with its sign kept.
						velocity.x = walkSpeed * newX * Mathf.Sign(newX);
					}
					velocity.x *= Mathf.Sign(newX); // to stop helicopterring when falling
			}
			else if(!controller.isGrounded)
			{
				// In the air without input, drift decays gradually; on the ground it stops at
				// once.
				velocity.x = Mathf.Lerp(velocity.x, 0, Time.deltaTime);
			}
			else if(controller.isGrounded)
			{
				velocity.x = 0;
			}

			// The flap sound stops, and an upward speed sinks toward 0 at 100 units per second
			// squared unless the player is still holding in game, which clears the interrupt.
			if (flyInterrupt) {
				if(AudioIG_JB_Flap.isPlaying)
				{
					AudioIG_JB_Flap.Stop();
				}
				if(velocity.y > 0) {
					if(!bAttachingTouch || EngineJackBarau._fsm!=EngineJackBarau.FSM.InGame)
					{
						velocity.y = Mathf.MoveTowards(velocity.y, 0, Time.deltaTime * 100);
					}
					else
					{
						flyInterrupt = false;
					}
				} else {
					flyInterrupt = false;
				}
			}

			velocity.y -= gravity * Time.deltaTime;
		
			
			// The Vector2 converts to a Vector3 with z = 0; LateUpdate also pins the position to
			// that plane.
			Vector3 d = velocity * Time.deltaTime;

			controller.Move(d);

			// Only the airborne-to-grounded transition zeroes the fall speed and plays the land
			// trigger and sound, so they fire once per landing.
			if (!lastGrounded && controller.isGrounded) {
				velocity.y = 0;
				animator.SetTrigger(LandStateTrigger);

				AudioIG_JB_Land.PlayScheduled(AudioSettings.dspTime);
			}

			// While walking on the ground, input shows the Fly state.
			if(controller.isGrounded == true && lastGrounded == true)
			{
				animator.ResetTrigger(FallStateTrigger);
				if(newX!=0)
				{
					animator.ResetTrigger(FallStateTrigger);
					animator.ResetTrigger(LandStateTrigger);
					animator.SetTrigger(FlyStateTrigger);
				}
			}
			else if(controller.isGrounded == false)
			{
				// In the air, holding during play shows Fly; otherwise it shows Fall.
				if(EngineJackBarau._fsm == EngineJackBarau.FSM.InGame && bAttachingTouch)
				{
					animator.ResetTrigger(FallStateTrigger);
					animator.ResetTrigger(LandStateTrigger);

					animator.SetTrigger(FlyStateTrigger);
				}
				else
				{
					animator.ResetTrigger(FlyStateTrigger);
					animator.ResetTrigger(LandStateTrigger);
					
					animator.SetTrigger(FallStateTrigger);
				}
			}
			
			// A flip fires only when input reverses against the current skeleton facing. Clearing
			// every other trigger lets Flip play uninterrupted.
			if(newX > 0 && oldX < 0 && !skelAnim.skeleton.FlipX)
			{
				animator.ResetTrigger(FallStateTrigger);
				animator.ResetTrigger(FlyStateTrigger);
				animator.ResetTrigger(IdleStateTrigger);
				animator.ResetTrigger(Idle2StateTrigger);
				animator.ResetTrigger(Idle3StateTrigger);
				animator.ResetTrigger(LandStateTrigger);
				animator.ResetTrigger(HitStateTrigger);
				
				animator.SetTrigger(FlipStateTrigger);
			}
			else if(newX < 0 && oldX > 0 && skelAnim.skeleton.FlipX)
			{
				animator.ResetTrigger(FallStateTrigger);
				animator.ResetTrigger(FlyStateTrigger);
				animator.ResetTrigger(IdleStateTrigger);
				animator.ResetTrigger(Idle2StateTrigger);
				animator.ResetTrigger(Idle3StateTrigger);
				animator.ResetTrigger(LandStateTrigger);
				animator.ResetTrigger(HitStateTrigger);
				
				animator.SetTrigger(FlipStateTrigger);
			}
			else
			{
				// Press and release drive the Fly and Fall triggers. The knockback substitutes
				// bHitStart and bHitMiddle for them, and presses during a knockback are ignored.
				if(EngineJackBarau._fsm == EngineJackBarau.FSM.InGame)
				{
					// if screenDown
					if(  (Input.GetMouseButtonDown(0) && lapsNextPush==0) || bHitStart==true)
					{
						bHitStart = false;
						animator.ResetTrigger(FallStateTrigger);
						animator.ResetTrigger(LandStateTrigger);
						animator.SetTrigger(FlyStateTrigger);
					}
				}

				// screenup
				if(EngineJackBarau._fsm == EngineJackBarau.FSM.InGame)
				{
					if(   (Input.GetMouseButtonUp(0) && lapsNextPush==0) || bHitMiddle==true)
					{
						bHitMiddle = false;

						animator.ResetTrigger(FlyStateTrigger);
						animator.ResetTrigger(LandStateTrigger);
						
						animator.SetTrigger(FallStateTrigger);
					}
				}

			}

			// Frames with no input keep the last direction, so the facing check below does not
			// flip back.
			if(newX!=0)
			{
				oldX = newX;
			}
			
			lastVelocity = velocity;
			lastGrounded = controller.isGrounded;

			// Get the state of trigger flip, in order to know if the flip is fisnish.
			if(skelAnim.AnimationName != "Flip"){ 
				// Once the Flip animation is over and its trigger consumed, FlipX is aligned with
				// oldX: positive gives true and negative gives false.
				bool triggerFlip = animator.GetBool(FlipStateTrigger);
				if(!triggerFlip && !skelAnim.skeleton.FlipX && oldX > 0)
					skelAnim.skeleton.FlipX = !skelAnim.skeleton.FlipX;
				else if(!triggerFlip && skelAnim.skeleton.FlipX && oldX < 0)
					skelAnim.skeleton.FlipX = !skelAnim.skeleton.FlipX;
			}
			
		}


	void OnTriggerEnter(Collider coll) 
	{
        // Enemies are recognised by their exact object names, and each one decides through HitJack
        // whether the hit starts.
        if(coll.gameObject.name== "Ratelot" || coll.gameObject.name=="GardeChat" )
		{
			
			v3RatJack = this.gameObject.transform.position - coll.gameObject.transform.position;
			
			bool bIsHitStart=false;
			if(coll.gameObject.name=="Ratelot")
			{
				bIsHitStart = coll.gameObject.GetComponent<moveRat>().HitJack();
			}
			else
			{
				bIsHitStart = coll.gameObject.GetComponent<moveGardeChat>().HitJack();
			}
			
			
            if(bIsHitStart)
			{
				animator.SetTrigger(HitStateTrigger);
				// This starts a 0.25 s knockback. bHitStart makes the next Update fire the Fly
				// trigger, and lapsNextPush ending later raises bHitMiddle.
				lapsNextPush = 0.25f;
				 bHitStart = true;
				 bHitMiddle = false;
				 // The offset x is forced to at least 0.5 in size so the push is always sideways.
				 // For example, 0.2 becomes 0.5, and 0 or -0.1 becomes -0.5.
				 if(v3RatJack.x > 0)
				 {
					 if(v3RatJack.x <0.5f )
					 {
						 v3RatJack.x = 0.5f;
					 }
				 }
				 else
				 {
					 if(v3RatJack.x > -0.5f )
					 {
						 v3RatJack.x = -0.5f;
					 }
				 }
			}	
        }  
		
    }
	
	
	public void LateUpdate()
    {
        // Always lock this component z position to 0
        this.gameObject.transform.position = new Vector3(this.gameObject.transform.position.x,this.gameObject.transform.position.y,0);
		// Resetting rotation leaves facing entirely to the skeleton's FlipX.
		this.gameObject.transform.rotation = Quaternion.identity;
		// The platformer plane is mapped onto the navmesh plane: x plus the bone's x stays x, y
		// plus the bone's y becomes z, and the proxy keeps its own height.
		tObjOnNavMesh.position = new Vector3(this.gameObject.transform.position.x+bo.WorldX,tObjOnNavMesh.position.y,this.gameObject.transform.position.y+bo.WorldY);

		// With rotation just reset to identity, forward is world +Z, so this shifts the proxy 5
		// units along the mapped vertical.
		if(bVerue15==true)
		{
			tObjOnNavMesh.position += this.gameObject.transform.forward*5;
		}

			tHeadTargetForCam.position = new Vector3(this.gameObject.transform.position.x,this.gameObject.transform.position.y+4,0);
		
				// For example, a reference count of 3 allows 30 steps. A two-petrel chain ending
				// in null uses 3, leaving 27, so the count of 2 is kept.
				maxLoop = 10*NavmeshToPlatformerPoussin._nbPoussinsRef;    
				preCalcNbPoussin = 0;
				_bCalculating = true;
				howManyPoussinsAreFollowingMe(tPlatformIsFollowingMyTail);
				_bCalculating = false;
				
				// A walk that exhausted its budget, as in a cycle among petrels, is dropped, and
				// _nbPoussins keeps its previous value. With a reference count of 0 the budget is
				// 0, so the first call already drops the result.
				if(maxLoop < 0)
				{
				}
				else
				{
					_nbPoussins = preCalcNbPoussin;
				}
    }
	/// <summary>
	/// This follows tPlatformIsFollowingMyTail links from one transform to the next, counting each
	/// one whose name marks it as a petrel, into preCalcNbPoussin.
	/// </summary>
	public void howManyPoussinsAreFollowingMe(Transform tWho)
	{
		// The check comes before the decrement, so a call at 0 still runs and leaves maxLoop at
		// -1, which LateUpdate treats as exhausted.
		if(maxLoop < 0)
		{
			return;
		}
		maxLoop--;
		
		if(tWho==null)
		{
			return;
		}
		
		
		// A null link or any other object ends the walk without being counted.
		if(tWho.gameObject.name.Contains("PetrelBarauFlyPlatform"))
		{
			preCalcNbPoussin++;
			// A petrel linked to itself, or linked back to this character, ends the walk after
			// being counted once.
			if(tWho == tWho.gameObject.GetComponent<NavmeshToPlatformerPoussin>().tPlatformIsFollowingMyTail)
			{
				Debug.Log("ah ouai ok");
				return;
			}
			
			if(this.gameObject.transform == tWho.gameObject.GetComponent<NavmeshToPlatformerPoussin>().tPlatformIsFollowingMyTail)
			{
				Debug.Log("Ouch my tail by me!");
				return;
			}
			
			howManyPoussinsAreFollowingMe(tWho.gameObject.GetComponent<NavmeshToPlatformerPoussin>().tPlatformIsFollowingMyTail);
		}
		else
		{
			return;
		}
	}
	}
