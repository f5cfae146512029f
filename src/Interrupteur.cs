/*
 * Implements a switch triggered by the player object. In momentary mode (bClicThenClac), it calls
 * Clic on every listed object when the player enters and Clac when the player leaves. Otherwise
 * each entry toggles bSwitch and calls Clic or Clac on each object's LightCatcher. The initial
 * state, taken from the first listed object's name, is applied one frame after Start by a
 * coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class Interrupteur : MonoBehaviour {
	
	//SFX
	public AudioSource AudioIG_Clic;
	public AudioSource AudioIG_Clac;
	
	//anims
	private Animator animator;
	private static string ONStateTrigger = "TriggerClic";
	private static string OFFStateTrigger = "TriggerClac";
	
	
	//clic/clac directions
	public bool bClicThenClac;
	public bool bSwitch;//true=>clic if !bClicThenClac
	
	//list of clic clac objects
	public GameObject[] listGOInteruptible;
	
	IEnumerator StartAfterOneUpdate(){
		// Yielding null resumes the coroutine on the next frame.
		yield return null;//Wait till next frame
		
		if(bClicThenClac){
			animator.ResetTrigger(ONStateTrigger);
			animator.SetTrigger(OFFStateTrigger);
		}
		else{
			print("interrupteur lampes in StartAfterOneUpdate");
			// Requires a non-empty list. Names containing either text start the switch on; any
			// other name starts it off.
			if(listGOInteruptible[0].name.Contains("LampeJaune"))
				bSwitch=true;
			else if(listGOInteruptible[0].name.Contains("Lampadaire"))
				bSwitch=true;
			else
				bSwitch=false;		
			if(bSwitch){
				animator.ResetTrigger(OFFStateTrigger);
				animator.SetTrigger(ONStateTrigger);
				foreach ( GameObject itGO in listGOInteruptible ){
					// On objects started on, bIsPredator is true; it is set false in the off
					// branch.
					itGO.GetComponent<LightCatcher>().bIsPredator = true;
					itGO.GetComponent<LightCatcher>().Clic();
					print(itGO.name+" (yellow) is bSwitchON");
				}
			}
			else{
				animator.ResetTrigger(ONStateTrigger);
				animator.SetTrigger(OFFStateTrigger);
				foreach ( GameObject itGO in listGOInteruptible ){
					itGO.GetComponent<LightCatcher>().bIsPredator = false;
					itGO.GetComponent<LightCatcher>().Clac();
					print(itGO.name+" (blue) is bSwitchOFF");
				}
			}
		}
	}
	
	// Use this for initialization
	void Start () {
		//anim
		animator = gameObject.GetComponent<Animator>();
		print("interrupteur lampes AVANT StartAfterOneUpdate");
		StartCoroutine (StartAfterOneUpdate ());
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	
	//if jack enters, interruptor triggers
	void OnTriggerEnter(Collider coll) {
        print("collision with:"+coll.gameObject.name);
        		
        // Only an object named exactly JackPlatform activates the switch.
        if (coll.gameObject.name == "JackPlatform") {
          if(bClicThenClac){
			animator.ResetTrigger(OFFStateTrigger);
			animator.SetTrigger(ONStateTrigger);  
          	AudioIG_Clic.PlayScheduled(AudioSettings.dspTime);          	
          	foreach ( GameObject itGO in listGOInteruptible )
          	{
          		// SendMessage calls Clic on every component of the target that defines it.
          		itGO.SendMessage("Clic");
          	
          	}
        	}
        	else{
        		// Toggle trace: when bSwitch is false, the switch plays clic and then flips to
        		// true, so the next entry plays clac and flips it back.
        		if(bSwitch==false){
        			print("clic!");
        			animator.ResetTrigger(OFFStateTrigger);
					animator.SetTrigger(ONStateTrigger);   
        			AudioIG_Clic.PlayScheduled(AudioSettings.dspTime);    			
		          	foreach ( GameObject itGO in listGOInteruptible ){
		          		// Each listed object needs a LightCatcher component, or this line throws.
		          		itGO.GetComponent<LightCatcher>().Clic();
		          	}   	
        		}
        		else{
        			print("clac!");
        			animator.ResetTrigger(ONStateTrigger);
					animator.SetTrigger(OFFStateTrigger);    
        			AudioIG_Clac.PlayScheduled(AudioSettings.dspTime);
		          	foreach ( GameObject itGO in listGOInteruptible ){
		          		itGO.GetComponent<LightCatcher>().Clac();
		          	}        		
        		}
        		bSwitch=!bSwitch;
	        	
        	}
          
    	}
     }
    
    //if jack exits interruptor back to default state
	void OnTriggerExit(Collider coll) {
        // Only momentary switches revert on exit; toggles keep their state until the next entry.
        if(bClicThenClac)
        	if (coll.gameObject.name == "JackPlatform") {
				animator.ResetTrigger(ONStateTrigger);
				animator.SetTrigger(OFFStateTrigger);         
				AudioIG_Clac.PlayScheduled(AudioSettings.dspTime);
	
	          	foreach ( GameObject itGO in listGOInteruptible )
	          	{
	          		itGO.SendMessage("Clac");
	          		
	          	}
          	}
     }
}
