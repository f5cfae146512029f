/*
 * Compares the name of each collider entering the trigger with petrel platform names and returns
 * on a match; nothing else follows.
 */
using UnityEngine;

public class destroyPoussin : MonoBehaviour {

	void OnTriggerEnter(Collider coll){
    if(coll.gameObject.name == "PetrelBarauFlyPlatform"){
      return;
    }
    if(coll.gameObject.name == "PetrelBarauSleepPlatform"){
      return;
    }
    if(coll.gameObject.name == "PetrelBlackFlyPlatform"){
      return;
    }
    if(coll.gameObject.name == "PetrelBlackFlyPlatform"){
      return;
    }
  }
}
