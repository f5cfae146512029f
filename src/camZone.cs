/*
 * While JackPlatform is inside this trigger, the ConstrainedCamera aims for orthographic size 15;
 * when it leaves, the target goes back to 10.
 */
using UnityEngine;

public class camZone : MonoBehaviour {

  void OnTriggerEnter(Collider coll){
    if(coll.gameObject.name == "JackPlatform"){
      Camera cam = Camera.main;
      ConstrainedCamera ccam = cam.GetComponent<ConstrainedCamera>();
      ccam.targetOrthoSize = 15.0f;
    }
  }

  void OnTriggerExit(Collider coll){
    if(coll.gameObject.name == "JackPlatform"){
      Camera cam = Camera.main;
      ConstrainedCamera ccam = cam.GetComponent<ConstrainedCamera>();
      ccam.targetOrthoSize = 10.0f;
    }
  }
}
