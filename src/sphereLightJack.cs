using UnityEngine;
using System.Collections;

/// <summary>
/// Sits on a child of the hero. On trigger it attaches PetrelBarauFlyPlatform objects to the hero's
/// tail chain.
/// </summary>
public class sphereLightJack : MonoBehaviour
{
	public Transform tJB;
	public JackBarauController JBC;

	// Use this for initialization
	void Start ()
	{
		// The parent must be the hero and must carry JackBarauController.
		tJB = transform.parent;
		JBC = tJB.gameObject.GetComponent<JackBarauController>();
	}

	void OnTriggerEnter(Collider coll)
	{
		// A coroutine, so it can wait frames while the controller is calculating.
		StartCoroutine("ontrigIte", coll);
	}

	IEnumerator ontrigIte(Collider coll)
	{
		int nbFramesWaited  = 0;
		// Waits whole frames while _bCalculating is set; nbFramesWaited counts them for the log.
		while(JackBarauController._bCalculating)
		{
			nbFramesWaited++;
			yield return null;
		}
		if (nbFramesWaited > 0)
			Debug.Log ("droumdelilah..." + nbFramesWaited);
		if (coll.gameObject.name.Contains("PetrelBarauFlyPlatform"))
		{
			NavmeshToPlatformerPoussin ntpp = coll.gameObject.GetComponent<NavmeshToPlatformerPoussin>();
			if (ntpp == null)
			{
				Debug.Log ("WARNING Poussin without NavmeshToPlatformerPoussin" + coll.gameObject.name + "<--");
				yield break;
			}
			if (ntpp.lapsBeforeJackCanCatchIt > 0f)
			{
				yield break;
			}
			// Empty tail: the object becomes the hero's direct follower, and its lapsNextCatchable
			// is set to 6.
			if (JBC.tPlatformIsFollowingMyTail==null)
			{
				JBC.tPlatformIsFollowingMyTail = coll.gameObject.transform;
				ntpp.lapsNextCatchable = 6f;
				// A lamp it was following gets waitJackToExit set to _nbPoussinsRef.
				if (ntpp.tPlatformAmIFollowing != null && ntpp.tPlatformAmIFollowing.name.Contains("Lampe"))
					ntpp.tPlatformAmIFollowing.GetComponent<LightCatcher>().waitJackToExit = NavmeshToPlatformerPoussin._nbPoussinsRef;
				ntpp.forceMeToFollowAnother(tJB,JBC.tObjOnNavMesh);
				ntpp.Catch(-1);
			}
			else
			{
				// Ignored if it is already first in the tail, already follows the hero, or is not
				// Alive.
				if (JBC.tPlatformIsFollowingMyTail == coll.gameObject.transform)
				{
					yield break;
				}
				if (ntpp.tPlatformAmIFollowing == tJB)
				{
					yield break;
				}
				if (ntpp.fsm != NavmeshToPlatformerPoussin.FSMPoussin.Alive)
				{
					yield break;
				}
				// Bounds the chain walk to 10 × _nbPoussinsRef steps, e.g. 30 for 3. When steps
				// run out or the chain ends, the object is appended after pt.
				int nb  = 10*NavmeshToPlatformerPoussin._nbPoussinsRef;
				Transform pt  = JBC.tPlatformIsFollowingMyTail;
				while(true)
				{
					Transform next  = null;
					if (pt != null)
						if (pt.gameObject.GetComponent<NavmeshToPlatformerPoussin>() != null)
							next = pt.gameObject.GetComponent<NavmeshToPlatformerPoussin>().tPlatformIsFollowingMyTail;
					// Already linked further down the chain, so nothing changes.
					if (next == coll.gameObject.transform)
						break;
					if (nb < 0 || next == null)
					{
						// il n'y a pas de poussin sur lequel poser notre queue... on suit la plateforme elle menme
						if (pt != null)
							if (pt.gameObject.GetComponent<NavmeshToPlatformerPoussin>() != null)
								pt.gameObject.GetComponent<NavmeshToPlatformerPoussin>().tPlatformIsFollowingMyTail = coll.gameObject.transform;
						ntpp.lapsNextCatchable = 6f;
						// move this ntpp just behind the head of this previous sequence cactch.
						if (pt != null)
							if (pt.gameObject.GetComponent<NavmeshToPlatformerPoussin>() != null)
								ntpp.tObjOnNavMesh.gameObject.GetComponent<MoveTo>().goal = pt.gameObject.GetComponent<NavmeshToPlatformerPoussin>().tObjOnNavMesh;
						// BEWARE : this poussinMain can be a poussinLampe : so its tPlatformIsFollowingMyTail == null... 
						if (ntpp.tPlatformAmIFollowing != null && ntpp.tPlatformAmIFollowing.name.Contains("Lampe"))
							ntpp.tPlatformAmIFollowing.GetComponent<LightCatcher>().waitJackToExit = NavmeshToPlatformerPoussin._nbPoussinsRef;
						// follow the previous one but a bit after
						ntpp.tPlatformAmIFollowing = pt;
						ntpp.Catch(-1);
						break;
					}
					nb--;
					if (nb < 0)
						MonoBehaviour.print ("OOPS..." +next.name);
					// Also repairs back links, pointing each next link's tPlatformAmIFollowing at
					// pt.
					Transform ntest  = pt.gameObject.GetComponent<NavmeshToPlatformerPoussin>().tPlatformIsFollowingMyTail;
					if  (ntest !=null)
						if (ntest.gameObject.GetComponent<NavmeshToPlatformerPoussin>()!=null)
							if (ntest.gameObject.GetComponent<NavmeshToPlatformerPoussin>().tPlatformAmIFollowing !=pt)
					{
						// tPlatformAmIFollowing udpate
						Debug.Log ("hulahup?...");
						ntest.gameObject.GetComponent<NavmeshToPlatformerPoussin>().tPlatformAmIFollowing =pt;
					}
					pt = ntest;
				}
			}
		}
		yield break;
	}
}
