/*
 * Collects a bottle once, when JackPlatform touches it. It plays the catch animation drawn above
 * other sprites and records PARCHEMIN plus numBottle (for example PARCHEMIN3) and the selection in
 * PlayerPrefs. It plays a sound after 0.75 s and shows JackBarauController's bottleFound object
 * after 1.5 s.
 */
using UnityEngine;

public class bottleCatch : MonoBehaviour {
  private static string CatchStateTrigger = "TriggerCatch";
  private Animator animator;


  public int numBottle;

  public AudioSource AudioIG_Bottle;

  public bool bCatched;
  public GameObject bottleFound;

  // Use this for initialization
  void Start () {
    animator = this.gameObject.GetComponent<Animator>();
    bCatched = false;
  }

  void OnTriggerEnter(Collider coll){
    if (bCatched)return;

    if(coll.gameObject.name == "JackPlatform"){
      bCatched = true;
      this.gameObject.GetComponent<Renderer>().sortingOrder = 120;
      animator.SetTrigger(CatchStateTrigger);

      PlayerPrefs.SetInt("PARCHEMIN" + numBottle,1);
      PlayerPrefs.SetInt("PARCHEMINSELECTED", numBottle);

      bottleFound = JackBarauController._bottleFound.gameObject;
      Invoke("activateBottleFound", 1.5f);
      AudioIG_Bottle.PlayScheduled(AudioSettings.dspTime+0.75);
    }
  }

  public void activateBottleFound(){
   bottleFound.gameObject.SetActive(true);
  }
}
