/*
 * Runs a level's screen fade and in-game audio through a static state machine. Start finds the
 * player and ground objects, picks the next scene index, mutes the mixer groups, sets target
 * volumes from the saved sound and music toggles, then enters FadeIn. Update then raises the
 * overlay to clear and goes to InGame. InGame and InCinematic ease the FX and music volumes toward
 * their targets. Two countdown states wait on a static timer, and FadeOut darkens picture and
 * sound together before loading the chosen scene. The two button handlers act only while paused
 * and start that FadeOut.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Audio;

public class EngineJackBarau : MonoBehaviour {

	/// <summary>
	/// Each state is handled by one case of the switch in Update.
	/// </summary>
	public enum FSM {FadeIn, FadeOut, InGame, InCinematic,FadeOutAndChangeScene,GetOutOfCinematic};

	public Image splash;
	public GameObject FadeSpr;
	private SpriteRenderer FadeSprRd;
	public float percent;
	public float dir;
	public float speed;

	public GameObject Jack;

	private JackBarauController JackC;

	/// <summary>
	/// Static, so it is shared across instances and other classes can read or change it.
	/// </summary>
	public static FSM _fsm;
	/// <summary>
	/// Countdown in seconds; GetOutOfCinematic and FadeOutAndChangeScene subtract frame time from
	/// it and leave once it drops below zero.
	/// </summary>
	public static float _lapsBeforeExitLevelAfterCinematic;
	private Cinematic cinematicEndLoose;
	public bool bSoundIsOn;
	public bool bMusicIsOn;
	public AudioSource AudioMM_BtClick;
	public AudioSource AudioMM_LevelLaunch;
	/// <summary>
	/// Volume levels run from 0 to 1 and map to decibels as level*80-80, so 0 gives -80 dB, 0.5
	/// gives -40 dB and 1 gives 0 dB.
	/// </summary>
	public float percentFX;
	public float percentMusic;
	public float percentFXWanted;
	public float percentMusicWanted;


	//Ground 
	public static float _WalkableQuadY;
	int nbscrshot = 0;

	//Mouse Input
	RaycastHit hit;

	//Scene online and next (for fadeIn/Or Out)
	public static int _witchSceneNext;


	//Sound
	public AudioMixer myAM;
	//MM Music
	public AudioMixerGroup[] myAMG_MM_Music;
	//FX Music
	public AudioMixerGroup[] myAMG_MM_FX;
	//IG FX
	public AudioMixerGroup[] myAMG_IG_FX;
	//IG Music
	public AudioMixerGroup[] myAMG_IG_Music;
	
	
	// Use this for initialization
	void Start () {
		
		percent = 0f;
		dir = 1.0f;
		
		splash.color = new Color(0.0f,0.0f,0.0f,1);
		FadeSprRd = FadeSpr.GetComponent<SpriteRenderer>();
		FadeSprRd.color = new Color(0.0f,0.0f,0.0f,1-percent);
		
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		// GameObject.Find returns null when nothing matches, so Start throws if the scene has no
		// WalkableQuad or JackPlatform object.
		_WalkableQuadY = GameObject.Find("WalkableQuad").transform.position.y;
		
		
		Jack = GameObject.Find("JackPlatform");
		JackC = Jack.GetComponent<JackBarauController>();
		
		
		
		 
		// The overlay alpha is 1-percent, so percent 0 leaves the screen fully black when FadeIn
		// begins.
		percent = 0.0f;
		splash.color = new Color(0.0f,0.0f,0.0f,1-percent);
		FadeSprRd.color = new Color(0.0f,0.0f,0.0f,1-percent);
		
		GameObject cinematicEndLooseGO = GameObject.Find("CinematicEndLoose");
		if(cinematicEndLooseGO!=null){
			// When the scene has a CinematicEndLoose object, the next scene is fixed at build
			// index 4 and the cinematic is given the player object.
			_witchSceneNext = 4;
			cinematicEndLoose = cinematicEndLooseGO.GetComponent<Cinematic>();
			cinematicEndLoose.jack = Jack;
		}
		else{
			// Otherwise the level leads to the next scene in build order.
			_witchSceneNext = SceneManager.GetActiveScene().buildIndex+1;
			cinematicEndLoose = null;
		}
		
		
		
		 // The code indexes element 0 of each result, so each group name must match at least one
		 // mixer group.
		 myAMG_MM_FX = myAM.FindMatchingGroups("MM_FX");
		 myAMG_MM_Music = myAM.FindMatchingGroups("MM_Music");
		 myAMG_IG_FX = myAM.FindMatchingGroups("IG_FXTOT");
		 myAMG_IG_Music = myAM.FindMatchingGroups("IG_Music");
		 
		 // The PlayerPrefs branches below set the same targets directly, so the targets end up
		 // matching the saved toggles.
		 manageMixer();
		 // -80 dB is used as silence here.
		 myAMG_MM_Music[0].audioMixer.SetFloat("MM_Music_Volume", -80);
		 myAMG_MM_FX[0].audioMixer.SetFloat("MM_FX_Volume", -80);
		 // GetInt returns 0 for a missing key, so sound counts as on until a nonzero value is
		 // saved; FX starts at -80 dB and Update eases it up to the target.
		 if(PlayerPrefs.GetInt("TOGGLESOUND")==0){
		 	bSoundIsOn=true;
			percentFX=0;
			percentFXWanted=1;
		 	myAMG_IG_FX[0].audioMixer.SetFloat("IG_FXTOT_Volume", -80);
		 }
		 else{
		 	bSoundIsOn=false;
			percentFX=0;
			percentFXWanted=0;
		 	myAMG_IG_Music[0].audioMixer.SetFloat("IG_FXTOT_Volume", -80);
		 }
		 if(PlayerPrefs.GetInt("TOGGLEMUSIC")==0){
		 	bMusicIsOn=true;
			percentMusic=0;
			percentMusicWanted=1;
		 	myAMG_IG_Music[0].audioMixer.SetFloat("IG_Music_Volume", -80);
		 }
		 else{
		 	bMusicIsOn=false;
			percentMusic=0;
			percentMusicWanted=0;
		 	myAMG_IG_Music[0].audioMixer.SetFloat("IG_Music_Volume", -80);
		 }
		
		
		
		_fsm = FSM.FadeIn;
	}
	
	// Update is called once per frame
	void Update () {
		
		switch(_fsm){
			case FSM.GetOutOfCinematic:
				// On the first frame the timer is below zero, play resumes in InGame.
				_lapsBeforeExitLevelAfterCinematic -= Time.deltaTime;
				if(_lapsBeforeExitLevelAfterCinematic<0)
					_fsm = FSM.InGame;
				break;
			case FSM.FadeOutAndChangeScene:
				_lapsBeforeExitLevelAfterCinematic -= Time.deltaTime;
				if(_lapsBeforeExitLevelAfterCinematic<0)
					_fsm = FSM.FadeOut;
				break;
			
			case FSM.InCinematic:
			
				// Lerp with t = deltaTime closes a fraction of the remaining gap each frame: at 60
				// fps, going from 0 toward 1, the first step gives about 0.0167, so the volume
				// approaches its target gradually.
				if(percentFX != percentFXWanted){
					percentFX = Mathf.Lerp(percentFX,percentFXWanted,Time.deltaTime);
					myAMG_IG_FX[0].audioMixer.SetFloat("IG_FXTOT_Volume", percentFX*80 - 80);
				}
				if(percentMusic != percentMusicWanted){
	 				percentMusic = Mathf.Lerp(percentMusic,percentMusicWanted,Time.deltaTime);
		 			myAMG_IG_Music[0].audioMixer.SetFloat("IG_Music_Volume", percentMusic*80 - 80);
				}	
				break;
			case FSM.FadeIn:
			
				// Percent rises by one per second, so the fade-in lasts about a second and is
				// clamped at 1.
				percent+=Time.deltaTime;
				if(percent>1){
					percent=1.0f;
					_fsm = FSM.InGame;
				}	
				splash.color = new Color(0.0f,0.0f,0.0f,1-percent);
				FadeSprRd.color = new Color(0.0f,0.0f,0.0f,1-percent);				
				break;
			case FSM.InGame:
			
				if(percentFX != percentFXWanted){
					percentFX = Mathf.Lerp(percentFX,percentFXWanted,Time.deltaTime);
					myAMG_IG_FX[0].audioMixer.SetFloat("IG_FXTOT_Volume", percentFX*80 - 80);
				}
				if(percentMusic != percentMusicWanted){
	 				percentMusic = Mathf.Lerp(percentMusic,percentMusicWanted,Time.deltaTime);
		 			myAMG_IG_Music[0].audioMixer.SetFloat("IG_Music_Volume", percentMusic*80 - 80);
				}	
			
				// triggerLoose is called on every InGame frame while the cinematic exists and the
				// count is zero or less.
				if(cinematicEndLoose!=null && NavmeshToPlatformerPoussin._nbPoussinsRef<=0){
					cinematicEndLoose.triggerLoose();
				}	
				break;
			case FSM.FadeOut:
				// Volumes scale their eased level by the overlay's percent, so picture and sound
				// fade out together before the scene loads.
				percent-=Time.deltaTime;
				// Once percent passes below zero, it is clamped so the overlay ends fully black,
				// and the scene is loaded.
				if(percent<0){
					percent=0.0f;
					SceneManager.LoadScene(_witchSceneNext);
				}
				// Example: percent 0.5 with percentFX 1 gives -40 dB.
				myAMG_IG_FX[0].audioMixer.SetFloat("IG_FXTOT_Volume", percent*percentFX*80 - 80);
				myAMG_IG_Music[0].audioMixer.SetFloat("IG_Music_Volume", percent*percentMusic*80 - 80);
				splash.color = new Color(0.0f,0.0f,0.0f,1-percent);
				FadeSprRd.color = new Color(0.0f,0.0f,0.0f,1-percent);
				break;
			}

	}
	
	
	//button	
	public void btReplay () {
		// Percent 1 makes FadeOut start from a clear overlay. Time.deltaTime is scaled by
		// timeScale, so timeScale is reset to 1 here for the fade to advance.
		if(Pause._bPaused==false) return;
		percent = 1.0f;
		_witchSceneNext = SceneManager.GetActiveScene().buildIndex;
		_fsm=FSM.FadeOut;
		Time.timeScale = 1;
		Pause._bPaused=false;
		// The static counters are cleared before the scene reloads.
		NavmeshToPlatformerPoussin._nbPoussinsAtStart=0;
		NavmeshToPlatformerPoussin._nbPoussinsRef=0;
		JackBarauController._nbPoussins=0;		
		// Scheduling at the current DSP time starts the sound immediately.
		AudioMM_LevelLaunch.PlayScheduled(AudioSettings.dspTime);
	}
	
	
	//btMM
	public void btMM () {
		if(Pause._bPaused==false) return;
		percent = 1.0f;
		// Build index 0.
		_witchSceneNext = 0;//MainMenu;
		_fsm=FSM.FadeOut;
		Time.timeScale = 1;
		Pause._bPaused=false;
		AudioMM_BtClick.PlayScheduled(AudioSettings.dspTime);
	}
	
	
	
	/// <summary>
	/// Turns the on/off flags into 0 or 1 volume targets for Update to ease toward.
	/// </summary>
	public void manageMixer(){
		if(bSoundIsOn)
			percentFXWanted = 1;		
		else
			percentFXWanted = 0;		
			
		if(bMusicIsOn)
			percentMusicWanted = 1;
		else	
			percentMusicWanted = 0;
	}
	
	
	
}
