/*
 * Runs a trap. Clic and Clac fire Animator triggers and play their sounds. The trigger callbacks
 * keep the last object whose name contains Rat or Chat. When Clac runs while one is present, it
 * calls that object's sprotch with the trap's x position and switches the Spine skin to Blood.
 */
using UnityEngine;

public class Piege : MonoBehaviour {

  private static string ONStateTrigger = "TriggerClic";
  private static string OFFStateTrigger = "TriggerClac";

  private Animator animator;
  public Spine.Unity.SkeletonAnimation skelAnim;

  public AudioSource AudioIG_Piege_Clic;
  public AudioSource AudioIG_Piege_Clac;

  public GameObject ennemy;

  // Use this for initialization
  void Start () {
    animator = this.gameObject.GetComponent<Animator>();
    // Replaces any skeleton assigned in the Inspector with the one on this GameObject.
    skelAnim = animator.GetComponent<Spine.Unity.SkeletonAnimation>();
    ennemy = null;
  }


  public void Clic(){
    animator.SetTrigger(ONStateTrigger);
    AudioIG_Piege_Clic.PlayScheduled(AudioSettings.dspTime);
  }

  public void Clac(){
    animator.SetTrigger(OFFStateTrigger);
    if(ennemy != null){
      if(ennemy.gameObject.name.Contains("Rat")){
        ennemy.GetComponent<moveRat>().sprotch(this.gameObject.transform.position.x);
      }else if (ennemy.gameObject.name.Contains("Chat")){
        ennemy.GetComponent<moveGardeChat>().sprotch(this.gameObject.transform.position.x);
      }
      skelAnim.skeleton.SetSkin("Blood");
    }
    AudioIG_Piege_Clac.PlayScheduled(AudioSettings.dspTime);
  }

  void OnTriggerEnter(Collider coll){
    if(coll.gameObject.name.Contains("Rat") || coll.gameObject.name.Contains("Chat")){
      // A later entrant replaces an earlier one, so only the most recent Rat or Chat is hit by
      // Clac.
      ennemy = coll.gameObject;
    }
  }

  void OnTriggerExit(Collider coll){
    if(ennemy == null){
      return;
    }
    if(coll.gameObject == ennemy){
      ennemy = null;
    }
  }
}
