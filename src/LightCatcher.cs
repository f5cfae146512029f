/*
 * Turns a light into a catch zone for creatures on the navmesh. Each LateUpdate projects the
 * collider center, which a Spine bone may move, onto a marker transform at walkable height. A
 * caught creature's MoveTo uses that marker as its goal. A trigger entry is handled in a coroutine
 * that waits out JackBarauController._bCalculating, splices the creature out of its follow chain
 * and attaches it here, either catching it or, for a predator, sending it to Dying. Clic and Clac
 * switch bTurnOff and the skin, and a turned-off light catches nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine;
using Spine.Unity;

public class LightCatcher : MonoBehaviour {

	public Transform tObjOnNavMesh;
	private SphereCollider[] sps;
	/// <summary>
	/// Original sphere centers, kept because LateUpdate overwrites each center with the bone
	/// position plus this offset; without the copy the offsets would add up every frame.
	/// </summary>
	private Vector3[] spsCenters;
	
	public bool bBoneAttached;
	public bool bNoPendulum;
	public Spine.Slot slot;
	private CapsuleCollider cp;
	public bool bTurnOff;

	public float waitJackToExit;

	public bool bIsPredator;
	public int priorityCatch;

	// Use this for initialization
	public void Start () {
		bTurnOff = false;
		// Empty object created for each light; it is the goal handed to a caught creature's
		// MoveTo.
		tObjOnNavMesh = new GameObject().transform;
		tObjOnNavMesh.gameObject.name = gameObject.name + "_onNavmesh";
		sps = gameObject.GetComponents<SphereCollider>();
		spsCenters = new Vector3[sps.Length];
		for(int i = 0; i < sps.Length; i++)
		{
			spsCenters[i] = sps[i].center;
		}
		cp = gameObject.GetComponent<CapsuleCollider>();
		if(bBoneAttached)
		{
			Animator anim = gameObject.GetComponent<Animator>();

			SkeletonAnimation skeletonAnimation = anim.GetComponent<SkeletonAnimation>();
			// Tries three slot names in order and keeps the first one found; its bone drives the
			// collider centers in LateUpdate.
			slot = skeletonAnimation.skeleton.FindSlot("L_Glow2");
			if(slot==null)
				slot = skeletonAnimation.skeleton.FindSlot("Glow");
			if(slot==null)
				slot = skeletonAnimation.skeleton.FindSlot("Halo");
			if(bNoPendulum)
			{
				anim.SetTrigger(IdleStateTrigger);
				print("bNoPendulum1" + gameObject.name);
			}
		}


		waitJackToExit = 0;
	}
	
	public void LateUpdate ()
	{
		// Counts down in seconds and clamps at 0; while it stays positive, ontrigIte drops every
		// entry.
		if(waitJackToExit > 0)
		{
			waitJackToExit -= Time.deltaTime;
			if (waitJackToExit < 0)
				waitJackToExit = 0;
		}
		// Maps the 2D position to navmesh space: x stays x, y becomes z, and the height is the
		// walkable quad's. Example: an object at (3,1) with center (0.5,0.2) puts the marker at
		// (3.5, height, 1.2).
		if(!bBoneAttached)
			tObjOnNavMesh.position = new Vector3(gameObject.transform.position.x  + sps[0].center.x, EngineJackBarau._WalkableQuadY, gameObject.transform.position.y + sps[0].center.y);
		else
		{
			// Needs more than one sphere; a single sphere falls through to the capsule branch,
			// which follows the bone with no offset.
			if(sps != null && sps.Length >1)
			{
				for(int i = 0; i < sps.Length; i++)
				{
					sps[i].center = new Vector3(slot.Bone.WorldX + spsCenters[i].x, slot.Bone.WorldY + spsCenters[i].y,0);
				}
				tObjOnNavMesh.position = new Vector3(gameObject.transform.position.x  + sps[0].center.x, EngineJackBarau._WalkableQuadY, gameObject.transform.position.y + sps[0].center.y);
			}
			else if(cp!= null)
			{
				cp.center = new Vector3(slot.Bone.WorldX, slot.Bone.WorldY,0);
				tObjOnNavMesh.position = new Vector3(gameObject.transform.position.x  + cp.center.x, EngineJackBarau._WalkableQuadY, gameObject.transform.position.y + cp.center.y);
			}
		}

	}
	void OnTriggerExit(Collider coll)
	{
		if(bTurnOff && coll.gameObject.name.Contains("JackPlatform"))
		{
			Debug.Log("JACK OUT!!!");
		}
	}
	void OnTriggerEnter(Collider coll)
	{
		StartCoroutine("ontrigIte",coll);
	}


	static string  IdleStateTrigger = "TriggerIdle";

	private IEnumerator ontrigIte(Collider coll)
	{
		// Both branches require the light to be on; when on, entries from JackPlatform, or any
		// entry during the waitJackToExit delay, are dropped.
		if(!bTurnOff && (coll.gameObject.name.Contains("JackPlatform")  || waitJackToExit > 0) )
		{
			yield break;
		}
		else if(!bTurnOff && coll.gameObject.name.Contains("PetrelBarauFlyPlatform"))
		{
			int nbFramesWaited = 0;
			while(JackBarauController._bCalculating)
			{
				nbFramesWaited++;
				yield return null;
			}

			if(nbFramesWaited>0)
				Debug.Log("drumdelilah..." + nbFramesWaited);

			NavmeshToPlatformerPoussin npp = coll.gameObject.GetComponent<NavmeshToPlatformerPoussin>();
			if(npp == null)
				yield break;
			if(npp.fsm != NavmeshToPlatformerPoussin.FSMPoussin.Alive)
				yield break;
			// Only non-predators respect the creature's catch cooldown. The catch then goes ahead
			// when the creature's recorded priority is at most this light's, so equal priority
			// recaptures, and a fresh creature (priority -1) is taken by any light with priority 0
			// or more.
			if(!bIsPredator && npp.lapsNextCatchable > 0)
				yield break;
			// déjà capturé ? priorité plus haute supérieure
			if(npp.priorityCatched <= priorityCatch)
			{

				// Splices the creature out of its chain: its leader inherits its follower, and
				// that follower is retargeted to the leader's marker. Example: A led B and B led
				// C; catching B leaves A leading C.
				if(npp.tPlatformAmIFollowing != null) // suivait quelqu'un ??
				{
					if(npp.tPlatformAmIFollowing.gameObject.GetComponent<JackBarauController>() != null)
					{
						npp.tPlatformAmIFollowing.gameObject.GetComponent<JackBarauController>().tPlatformIsFollowingMyTail = npp.tPlatformIsFollowingMyTail;
						if(npp.tPlatformIsFollowingMyTail != null)
						{
							npp.tPlatformIsFollowingMyTail.gameObject.GetComponent<NavmeshToPlatformerPoussin>().forceMeToFollowAnother(npp.tPlatformAmIFollowing, npp.tPlatformAmIFollowing.gameObject.GetComponent<JackBarauController>().tObjOnNavMesh);
						}
					}
					else if(npp.tPlatformAmIFollowing.gameObject.GetComponent<NavmeshToPlatformerPoussin>() != null)
					{
						npp.tPlatformAmIFollowing.gameObject.GetComponent<NavmeshToPlatformerPoussin>().tPlatformIsFollowingMyTail = npp.tPlatformIsFollowingMyTail;
						if(npp.tPlatformIsFollowingMyTail != null)
						{
							npp.tPlatformIsFollowingMyTail.gameObject.GetComponent<NavmeshToPlatformerPoussin>().forceMeToFollowAnother(npp.tPlatformAmIFollowing, npp.tPlatformAmIFollowing.gameObject.GetComponent<NavmeshToPlatformerPoussin>().tObjOnNavMesh);
						}
					}
				}
				// poussin dernier suiveur ?

				if(npp.tPlatformIsFollowingMyTail == null && npp.tPlatformAmIFollowing !=null && npp.tPlatformAmIFollowing.gameObject.name.Contains("PetrelBarauFlyPlatform"))
				{
					npp.tPlatformAmIFollowing.gameObject.GetComponent<NavmeshToPlatformerPoussin>().tPlatformIsFollowingMyTail = null;
				}
				npp.tPlatformIsFollowingMyTail = null;

				


				// The creature now follows this light with no follower of its own, and its agent
				// walks to this light's marker.
				npp.tPlatformAmIFollowing = gameObject.transform;

				npp.tObjOnNavMesh.gameObject.GetComponent<MoveTo>().goal = tObjOnNavMesh;


				npp.lapsBeforeJackCanCatchIt = 2;


				if(bIsPredator)
				{
					// Clearing bDieInit lets the creature's Update run its death setup once on the
					// next frame.
					npp.bDieInit = false;
					npp.fsm = NavmeshToPlatformerPoussin.FSMPoussin.Dying;
				}
				else
					npp.Catch(priorityCatch);

			}

		}

	}
	/// <summary>
	/// Clic turns the light on and Clac turns it off; the skin names differ for bone-attached
	/// lights.
	/// </summary>
	public void Clic()
	{
		if (!bBoneAttached) {
			bTurnOff = false;
			SkeletonAnimation skeletonAnimation = gameObject.GetComponent<SkeletonAnimation>();
			skeletonAnimation.skeleton.SetSkin("Lampadaire_ON");
		} else {
			bTurnOff = false;
			SkeletonAnimation skeletonAnimation = gameObject.GetComponent<SkeletonAnimation>();
			skeletonAnimation.skeleton.SetSkin("On");
		}
	}
	public void Clac()
	{
		if (!bBoneAttached) {
			bTurnOff = true;
			SkeletonAnimation skeletonAnimation = gameObject.GetComponent<SkeletonAnimation>();
			skeletonAnimation.skeleton.SetSkin("Lampadaire_OFF");
		} else {
			bTurnOff = true;
			SkeletonAnimation skeletonAnimation = gameObject.GetComponent<SkeletonAnimation>();
			skeletonAnimation.skeleton.SetSkin("Off");
		}
	}
}
