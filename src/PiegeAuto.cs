/*
 * Drives a trap that plays its set animation and sound on start, then snaps when a rat or cat
 * object enters its trigger. It keeps that object in ennemy, tells the object's movement component
 * it was hit at the trap's x position, switches the skeleton to a blood skin, and drops the object
 * once it leaves.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

// PIEGE AUTO DES SOURIS
public class PiegeAuto : MonoBehaviour 
{
	// ## ANIMATION
	private Animator animator;
	public SkeletonAnimation skelAnim;
	private static string ONStateTrigger = "TriggerClic"; 
	private static string OFFStateTrigger = "TriggerClac"; 
    // ## SOUND
    public AudioSource AudioIG_Piege_Clic;
    public AudioSource AudioIG_Piege_Clac;
    public GameObject ennemy;

    // #### MOUSE & CAT
    void Start()
    {
        animator = this.gameObject.GetComponent<Animator>();
        // The skeleton is taken from the Animator's own object, replacing any value set in the
        // Inspector.
        skelAnim = animator.GetComponent<SkeletonAnimation>();
        ennemy = null;
        Clic();
    }
	public void Clic()
	{
		animator.SetTrigger(ONStateTrigger);
		AudioIG_Piege_Clic.PlayScheduled(AudioSettings.dspTime);
	}
	public void Clac()
	{
		animator.SetTrigger(OFFStateTrigger);
        if (ennemy != null) { // SPROTCH
            if (ennemy.gameObject.name.Contains("Rat")) // MOUSE
            {
                ennemy.GetComponent<moveRat>().sprotch(this.gameObject.transform.position.x);
            }
            else if (ennemy.gameObject.name.Contains("Chat")) // CAT
            {
                ennemy.GetComponent<moveGardeChat>().sprotch(this.gameObject.transform.position.x);
            }
            skelAnim.skeleton.SetSkin("Blood");
        }
        AudioIG_Piege_Clac.PlayScheduled(AudioSettings.dspTime);       
	}

    // ## STICK / STOP ON : "Rat" / "Chat" 
    void OnTriggerEnter(Collider coll)
    {
        // Matching is by substring of the object name, so a name like "Chat (1)" also counts.
        if (coll.gameObject.name.Contains("Rat") || coll.gameObject.name.Contains("Chat"))
        {
            ennemy = coll.gameObject;
            Clac();
        }
	}
    void OnTriggerExit(Collider coll)
    {
        // A rat or cat exit clears ennemy, even if that object is not the one being held.
        if (ennemy == null) { return; }
        if (coll.gameObject.name.Contains("Rat") || coll.gameObject.name.Contains("Chat"))
        {
            ennemy = null;
        }
    }
}
