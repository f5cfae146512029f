/*
 * Makes the camera follow target smoothly, keeps the screen awake and quits on Escape.
 */
using UnityEngine;

public class SmoothCamera2D : MonoBehaviour {
  public Transform target;
  public float dampTime = 0.15f;

  private Vector3 velocity = Vector3.zero;


  // Use this for initialization
  void Start () {
    Screen.sleepTimeout = SleepTimeout.NeverSleep;
  }
  
  // Update is called once per frame
  void Update () {
    if(Input.GetKey("escape")) {
      Application.Quit();
    }

    if (target) {
      Vector3 point = GetComponent<Camera>().WorldToViewportPoint(target.position);
      // delta is the distance from the world point at the viewport centre, at target's depth, to
      // target itself, so moving the camera by it centres the target.
      Vector3 delta = target.position - GetComponent<Camera>().ViewportToWorldPoint (new Vector3 (0.5f, 0.5f, point.z));
      Vector3 destination = transform.position + delta;
      
      transform.position = Vector3.SmoothDamp(transform.position, destination, ref velocity, dampTime);
    }

  }
}
