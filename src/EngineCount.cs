/*
 * Drives the end-of-level results screen. It reads the level's outcome from PlayerPrefs, pops one
 * chick per saved chick, awards stars at fixed thresholds, then may show a found bottle and type
 * out its letter before offering Restart, Next or Main Menu. Start puts the chick and star
 * coroutines on one shared timeline and invokes sceneDone after the last slot. sceneDone either
 * sets bSceneDone at once or runs the bottle, parchment and typing coroutines, and
 * btReturnFromParchemin sets the flag later. Update is a state machine keyed on dir, and it also
 * eases mixer volumes and fades screen snapshots that cross-fade each transition.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Text;
using UnityEngine.Audio;
using System;


public class EngineCount : MonoBehaviour {
	/// <summary>
	/// Animator trigger names: TriggerCount is fired on each chick by poussinPop, Trigger1 to
	/// Trigger3 on the shared stars animator by starPop.
	/// </summary>
	private static string CountStateTrigger = "TriggerCount";
	private static string StateTrigger1 = "Trigger1";
	private static string StateTrigger2 = "Trigger2";
	private static string StateTrigger3 = "Trigger3";

	//Leaderboard
	public DateTime daysLeft ;
	/// <summary>
	/// startDate is refreshed every frame while the countdown panel is active, so daysLeft minus
	/// startDate is the live remaining time shown there.
	/// </summary>
	public DateTime startDate ;

	//Snapshot
	public GameObject RawImageForFade;
	/// <summary>
	/// Non-null only while a snapshot fade is running; Update disables the image and clears this
	/// reference when percFade reaches zero.
	/// </summary>
	private RawImage ri;

		public GameObject [] listPoussins;
	public GameObject StarsSpine;
	/// <summary>
	/// nbPoussinAtStart is the level's chick total and selects the star thresholds (totals of 3, 6
	/// and 9 are handled); nbPoussins is how many were saved.
	/// </summary>
	public int		nbPoussinAtStart;
	public int		nbPoussins;
	/// <summary>
	/// Build index of the finished level. Its level index is fromScene-5 for PlayerPrefs keys and
	/// fromScene-4 for display, so scene 5 is stored as 0 and shown as Level 1.
	/// </summary>
	public int		fromScene;
	public bool		bSceneDone;
	public Image 	FadeImg;
	public GameObject 	FadeSpr;
	private SpriteRenderer FadeSprRd;
	/// <summary>
	/// percent is the 0..1 progress of the current fade; dir picks the phase: 1 fade in, 0 idle, -1
	/// fade to black, -2 loading bar fade-in.
	/// </summary>
	public float	percent;
	public float 	dir;
	public float	speed;
	public Text		text;

	public Text		textLevel;
	public Text		textLoading;
	/// <summary>
	/// Incremented by each poussinPop coroutine and drawn as "count / total" every frame, so the
	/// counter rises in step with the pops.
	/// </summary>
	public int 		count ;
	public enum FSM{
		counting,parchemin, parcheminOut, countingOut
	};
	public FSM		fsm;
	/// <summary>
	/// A nonzero bottleFound starts the bottle and letter sequence; whichBottleFound is the letter
	/// index, and index 11 shows the gold bottle.
	/// </summary>
	public int		bottleFound;
	public int		whichBottleFound;
	public GameObject	spineBottleFound;
	public GameObject	spineBottleFoundGold;
	public GameObject 	allButParcheminGameObjects;
	public GameObject 	allButParcheminCanvas;
	public GameObject 	PanelParchemin;
	public GameObject 	panelParcheminSceau;
	public GameObject 	panelParcheminSign;
	public Text 		textParcheminActual;
	public Text 		textNumParcheminActual;
	public GameObject 	PanelCountDown;
	public Text 		textCountDown;
	public Text 		textTitleCountDown;


	public int	witnessNUMLEVELACTUAL;
	public int witnessFromScene;
	public int witness_nbPoussinsAtStart;

	public AudioSource	AudioMM_BtClick;
	public AudioSource	AudioMM_BtClickOff;
	public AudioSource	AudioMM_BtParcheminOpen;
	public AudioSource	AudioMM_Sign;
	public AudioSource	AudioMM_Stamp;
	public AudioSource	AudioMM_LevelLaunch;
	public AudioSource	AudioMC_Bling1;
	public AudioSource	AudioMC_Bling2;
	public AudioSource	AudioMC_Bling3;
	public AudioSource	AudioIG_Bottle;
	public AudioSource	AudioMC_PoussinPop;

	/// <summary>
	/// Current and target mixer levels in 0..1; Update eases current toward target and maps it to
	/// decibels.
	/// </summary>
	public float percentFX=0;
	public float percentMusic = 0;
	public float percentFXWanted=0;
	public float percentMusicWanted = 0;

	private string countDown;


	//AUTRE
	public GameObject Panel;
	/// <summary>
	/// bAtLeastOneStar selects which Next-button rule Update applies; bPanelAppeared makes that
	/// panel setup run once.
	/// </summary>
	private bool bAtLeastOneStar;
	private bool bPanelAppeared;

	public Text loadingText;
	public Slider loadingBar;
	//
	private Image sliderBackgroundImg;
	private Image sliderFillImg;
	//
	private AsyncOperation async;
	/// <summary>
	/// Keeps Update from starting loadLevelWithBar more than once; each button resets it before the
	/// fade.
	/// </summary>
	private bool bAsyncLaunched = false;
	public int numLevelToLoad;
	//

	//SnapShot
	public RenderTexture rt;
	public Texture2D image;
	/// <summary>
	/// Snapshot alpha, set to 1 on capture and lowered by 2 per second, so each snapshot fades out
	/// in half a second.
	/// </summary>
	public float percFade;

	//parchemin
	public string textParchemin;

	/// <summary>
	/// Wait after each non-space letter in TypeText; spaces wait 0.025 s instead.
	/// </summary>
	public float letterPause = 0.075f;

	private int cpt = 0;
	private string message;

	/// <summary>
	/// Set by a mouse release in Update; once true, TypeText appends the remaining letters without
	/// waiting.
	/// </summary>
	public bool bSkip = false;

	public AudioMixer myAM;
	public AudioMixerGroup[] myAMG_MM_Music;
	public AudioMixerGroup[] myAMG_MM_FX;
	public AudioMixerGroup[] myAMG_IG_FX;
	public AudioMixerGroup[] myAMG_IG_Music;


	/// <summary>
	/// Read by manageMixer to choose target levels.
	/// </summary>
	public bool bSoundIsOn ;
	public bool bMusicIsOn ;
	void Start(){

		//Leaderboard
		daysLeft = DateTime.Parse("5/2/2017 8:00:01 AM", System.Globalization.CultureInfo.InvariantCulture); 
		startDate = DateTime.Now;

		//Witness
		witnessNUMLEVELACTUAL = PlayerPrefs.GetInt ("NUMLEVELACTUAL");
		witnessFromScene = PlayerPrefs.GetInt ("FromScene");
		witness_nbPoussinsAtStart = NavmeshToPlatformerPoussin._nbPoussinsAtStart;

		//
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		bPanelAppeared=false;
		Panel.SetActive (false);
		bAtLeastOneStar = false;

		bSceneDone = false;
		nbPoussinAtStart = PlayerPrefs.GetInt ("NbPoussinAtStart");
		nbPoussins = PlayerPrefs.GetInt ("NbPoussinSaved");
		fromScene = PlayerPrefs.GetInt ("FromScene");
		bottleFound = PlayerPrefs.GetInt ("bottleFound");
		whichBottleFound = PlayerPrefs.GetInt ("PARCHEMINSELECTED");
		// Shared timeline in seconds. The first chick pops at 1.45 s; each chick adds 0.15 s
		// before its star slot and 0.3 s after it, so 0.45 s per chick. Example with 3 saved: pops
		// at 1.45, 1.90 and 2.35, and sceneDone at 2.80.
		float cptTime = 1.0f+0.45f;
		// Chicks beyond the level's total are hidden and never pop.
		for (int i = nbPoussinAtStart; i < listPoussins.Length; i++) {
			listPoussins [i].SetActive (false);
		}
		// Stops at nbPoussins or the array end, whichever comes first; with zero saved nothing
		// pops and sceneDone runs at 1.45 s.
		for (int i = 0; i != nbPoussins && i < listPoussins.Length; i++) {
			StartCoroutine (poussinPop (listPoussins [i], cptTime));
			cptTime += 0.150f;
			// Stars fall at one third, two thirds and all of the chicks: the 3rd, 6th and 9th of
			// 9, the 2nd, 4th and 6th of 6, or each of 3. Example: 9 total and 7 saved earns stars
			// 1 and 2. The star key is saved at once and its animation plays 0.15 s after its
			// chick.
			if ((i == 2 && nbPoussinAtStart == 9) || (i == 1 && nbPoussinAtStart == 6) || (i == 0 && nbPoussinAtStart == 3)) {
					bAtLeastOneStar = true;
					PlayerPrefs.SetInt("STAR1"+(fromScene-5),1);
					StartCoroutine (starPop (1,(cptTime)));
			} else if ((i == 5 && nbPoussinAtStart == 9) || (i == 3 && nbPoussinAtStart == 6) || (i == 1 && nbPoussinAtStart == 3)) {
					bAtLeastOneStar = true;
					PlayerPrefs.SetInt("STAR2"+(fromScene-5),1);
					StartCoroutine (starPop (2,(cptTime)));
			} else if ((i == 8 && nbPoussinAtStart == 9) || (i == 5 && nbPoussinAtStart == 6) || (i == 2 && nbPoussinAtStart == 3)) {
					bAtLeastOneStar = true;
					PlayerPrefs.SetInt("STAR3"+(fromScene-5),1);
					StartCoroutine (starPop (3,(cptTime)));
			
			}
			cptTime += 0.3f;

		}

	
		// Fires after the last chick's slot, once every pop and star has been scheduled.
		Invoke ("sceneDone", cptTime);

		percent = 0;
		dir = 1;
		percent=0;
		// Start fully black (alpha 1) so the dir 1 phase fades the scene in.
		FadeImg.color = new Color (0,0,0,1-percent);
		FadeSprRd = FadeSpr.GetComponent<SpriteRenderer> ();
		FadeSprRd.color = new Color (0, 0, 0, 1 - percent);
		if (simpleTestFirstTime._bFrench) {
			textLevel.text = "--- Niveau " + (fromScene-4) + " ---";
			textLoading.text = "Chargement";
		} else {
			textLevel.text = "--- Level " + (fromScene-4) + " ---";
			textLoading.text = "Loading";
		}
		count = 0;

		loadingBar.gameObject.SetActive (false);
		// Slider children are found by name, so the slider needs Background and Fill Area/Fill
		// children; they are cached so later phases can fade their alpha.
		sliderBackgroundImg = loadingBar.gameObject.transform.FindChild ("Background").GetComponent<Image> ();
		sliderFillImg = loadingBar.gameObject.transform.FindChild ("Fill Area").transform.FindChild ("Fill").GetComponent<Image> ();
		loadingText.enabled = false;
		text.enabled = true;

		spineBottleFound.SetActive (false);
		spineBottleFoundGold.SetActive (false);



		allButParcheminGameObjects.SetActive (true);
		allButParcheminCanvas.SetActive (true);
		PanelParchemin.SetActive (false);
		panelParcheminSceau.SetActive (false);
		panelParcheminSign.SetActive (false);
		PanelCountDown.SetActive (false);

		//Sound
		myAMG_MM_FX = myAM.FindMatchingGroups ("MM_FX");
		// Group lookups by name; Update uses element 0 of the results, so each name must match at
		// least one group.
		myAMG_MM_Music = myAM.FindMatchingGroups ("MM_Music");

		myAMG_IG_FX = myAM.FindMatchingGroups ("IG_FXTOT");
		myAMG_IG_Music = myAM.FindMatchingGroups ("IG_Music");




		// Runs before the toggles are read, so it uses the current flag values; the blocks below
		// then set both current and target levels directly.
		manageMixer ();

		// In-game groups are silenced at -80 dB on this screen.
		myAMG_IG_Music [0].audioMixer.SetFloat ("IG_FXTOT_Volume", -80.000f);
		myAMG_IG_Music [0].audioMixer.SetFloat ("IG_Music_Volume", -80.000f);

		if (PlayerPrefs.GetInt ("TOGGLESOUND") == 0) {
			// A stored toggle of 0 means on: 0 dB and level 1; otherwise -80 dB and level 0.
			// Current equals target, so Update does no easing at start.
			bSoundIsOn = true;
			percentFX=1.000f;
			percentFXWanted=1.000f;
			myAMG_IG_Music[0].audioMixer.SetFloat ("MM_FX_Volume", 0.000f);
		} else {
			bSoundIsOn = false;
			percentFX=0.0f;
			percentFXWanted=0.0f;
			myAMG_IG_Music[0].audioMixer.SetFloat ("MM_FX_Volume", -80.000f);
		}
		if (PlayerPrefs.GetInt ("TOGGLEMUSIC") == 0) {
			bMusicIsOn = true;
			percentMusic=1.000f;
			percentMusicWanted=1.000f;
			myAMG_IG_Music[0].audioMixer.SetFloat ("MM_Music_Volume", 0.000f);
		} else {
			bMusicIsOn = false;
			percentMusic=0.0f;
			percentMusicWanted=0.0f;
			myAMG_IG_Music[0].audioMixer.SetFloat ("MM_Music_Volume", -80.000f);
		}

		fsm = FSM.counting;
	}



	void Update () {

		//sound
		if (percentFX != percentFXWanted) {
			// Lerp by deltaTime closes a fraction of the gap each frame, about 1/60 at 60 fps.
			// Level maps to decibels as 1 → 0 dB, 0.5 → -40 dB, 0 → -80 dB.
			percentFX = Mathf.Lerp (percentFX, percentFXWanted, Time.deltaTime);
			myAMG_MM_FX [0].audioMixer.SetFloat ("MM_FX_Volume", percentFX * 80.000f - 80.000f);
		}
		if (percentMusic != percentMusicWanted) {
			percentMusic = Mathf.Lerp (percentMusic, percentMusicWanted, Time.deltaTime);
			myAMG_MM_Music [0].audioMixer.SetFloat ("MM_Music_Volume", percentMusic * 80.000f - 80.000f);
		}

		// Rebuilt each frame from the TimeSpan parts; 1 day, 2 h, 3 min and 4 s left shows "In 1
		// days, 2 hours, 3 minutes and 4 seconds".
		if (PanelCountDown.activeInHierarchy) {
			startDate = DateTime.Now;
		TimeSpan sub = daysLeft -startDate ;
			string intro;
			if (simpleTestFirstTime._bFrench) {
			countDown = "Dans " + sub.Days + " jours" + ", " + sub.Hours + " heures" + ", " + sub.Minutes + " minutes et " + sub.Seconds + " secondes";
				intro = "Rendez-vous le 2 mai pour le Grand Final de Jack Barau ! ";
				textTitleCountDown.text = "Le Grand Final!";
			} else {
				countDown = "In " + sub.Days + " days" + ", " + sub.Hours + " hours" + ", " + sub.Minutes + " minutes and " + sub.Seconds + " seconds" ;
				intro = "Come back on may 2nd for the Grand Final of Jack Barau ! ";
				textTitleCountDown.text =  "The Grand Final!";
			}



			textCountDown.text =  intro + countDown;
		}
		//SnapShot
		if (ri != null) {
			// Snapshot fade: alpha drops from 1 to 0 over half a second, then the image is hidden.
			if (percFade > 0.0f) {
				percFade -= Time.deltaTime * 2.0f;
				if (percFade <= 0.0f) {
					percFade = 0.0f;
					ri.enabled = false;
					ri = null;
				} else {
					ri.color = new Color (ri.color.r, ri.color.g, ri.color.b, percFade);
				}
			}
		}
		text.text = count + " / " + nbPoussinAtStart;
		// Fade in: percent climbs 1 per second; once clamped to 1, dir becomes 0, so the fade
		// takes about one second.
		if (dir == 1) {
			percent += Time.deltaTime;
			if (percent > 1) {
				percent = 1;
				dir = 0;
			}
			FadeImg.color = new Color (0,0,0,1-percent);
			FadeSprRd.color = new Color (0,0,0,1-percent);
		} else if(dir == -1) {
			// Fade to black after a button. The clamp assigns exactly 1, so the equality test
			// below fires. It then resets percent, hides the sprite and level label, moves the
			// camera down 20 units and switches to dir -2.
			percent += Time.deltaTime;
			if (percent > 1) {
				percent = 1;
			}
			FadeImg.color = new Color (0,0,0,percent);
			FadeSprRd.color = new Color (0,0,0,percent);

			if ((bAsyncLaunched == false) && (percent == 1)) {
				dir = -2;
				percent = 0;
				FadeSprRd.enabled = false;
				textLevel.enabled = false;
				Camera.main.transform.position += new Vector3 (0, -20, 0);
			}
		}else if(dir == -2) {
			// Loading phase: percent climbs again; at 1 the async load starts once, while the
			// loading text and bar alphas are lerped toward 1 by percent.
			percent += Time.deltaTime;
			if (percent > 1) {
				percent = 1;
			}
			if ((bAsyncLaunched == false) && (percent == 1)) {
				bAsyncLaunched = true;
				StartCoroutine (loadLevelWithBar ());
			}
			loadingText.color = new Color (loadingText.color.r, loadingText.color.g, loadingText.color.b, Mathf.Lerp (loadingText.color.a, 1, percent));
			sliderBackgroundImg.color = new Color (sliderBackgroundImg.color.r, sliderBackgroundImg.color.g, sliderBackgroundImg.color.b, Mathf.Lerp (sliderBackgroundImg.color.a, 1, percent));
			sliderFillImg.color = new Color (sliderFillImg.color.r, sliderFillImg.color.g, sliderFillImg.color.b, Mathf.Lerp (sliderFillImg.color.a, 1, percent));
		} else if (bSceneDone && (bPanelAppeared==false)) {
			// Reached only while dir is 0, once bSceneDone is set; it runs a single time thanks to
			// bPanelAppeared.
			int witnessnumlevelactual = PlayerPrefs.GetInt ("NUMLEVELACTUAL");
			bPanelAppeared=true;
			Panel.SetActive(true);
			GameObject buttonNext = Panel.transform.FindChild("ButtonNext").gameObject;
			GameObject buttonNextGrey = Panel.transform.FindChild("ButtonNextGrey").gameObject;

			// No star: Next is enabled only if a later level is already unlocked. For fromScene 8
			// (index 3) that needs a saved NUMLEVELACTUAL of at least 4.
			if (bAtLeastOneStar == false) {
				if (witnessnumlevelactual > fromScene-5) {
					buttonNext.SetActive (true);
					buttonNextGrey.SetActive(false);

				} else {
					buttonNext.SetActive (false);
					buttonNextGrey.SetActive(true);
				}
			} else {
				// With a star, the next index is unlocked unless it is 15. Example: fromScene 8
				// with NUMLEVELACTUAL 3 saves 4. When the next index is 15 (fromScene 19), Next is
				// greyed and scene 20 loads directly.
				bool bLastLevelCheckOK = true;
				if (witnessnumlevelactual < fromScene-5+1 && (fromScene-5+1 != 15)) {
				witnessnumlevelactual = fromScene-5+1;
				bLastLevelCheckOK =   CheckLastLevelAndSetNewLastLevelActual (witnessnumlevelactual);
					
				}

				if (bLastLevelCheckOK && fromScene-5+1 != 15) {
					buttonNext.SetActive (true);
					buttonNextGrey.SetActive(false);

				} else {
					buttonNext.SetActive (false);
					buttonNextGrey.SetActive(true);
					SceneManager.LoadScene (20);

				}

			}
		} else if (Input.GetMouseButtonUp (0)) {
			// Counted only while dir is 0 outside the panel-setup frame; TypeText reads this to
			// skip its letter delays.
			bSkip = true;
		}
	}
	/// <summary>
	/// Saves lastlvl as the unlocked level index when the flag allows and returns that flag; Update
	/// greys Next when it is false.
	/// </summary>
	bool CheckLastLevelAndSetNewLastLevelActual(int lastlvl){
		bool bLastLevelCheckOK = true;

		if (lastlvl == 14) {
			int cptPR = 0;
			for(int i = 0;i!=12;i++){
				if (PlayerPrefs.GetInt ("PARCHEMIN" + i) > 0) {
					cptPR ++;
				}
			}
		}
		if (bLastLevelCheckOK) {
			PlayerPrefs.SetInt ("NUMLEVELACTUAL", lastlvl);
		}
		return bLastLevelCheckOK;
					
	}


	/// <summary>
	/// Buttons share one path: reset static counters held by other classes, start the fade to black
	/// with dir -1, and enable the loading widgets at alpha 0 so dir -2 fades them in. Restart
	/// reloads fromScene.
	/// </summary>
	public void btRestart(){
		NavmeshToPlatformerPoussin._nbPoussinsAtStart = 0;
		NavmeshToPlatformerPoussin._nbPoussinsRef = 0;
		JackBarauController._nbPoussins = 0;
		dir = -1;
		percent = 0;
		PanelCountDown.SetActive (false);
		loadingBar.gameObject.SetActive (true);
		loadingText.color = new Color (loadingText.color.r, loadingText.color.g, loadingText.color.b, 0);
		sliderBackgroundImg.color = new Color (sliderBackgroundImg.color.r, sliderBackgroundImg.color.g, sliderBackgroundImg.color.b, 0);
		sliderFillImg.color = new Color (sliderFillImg.color.r, sliderFillImg.color.g, sliderFillImg.color.b, 0);
		loadingText.enabled = true;
		text.enabled = false;
		bAsyncLaunched = false;
		numLevelToLoad = fromScene;
		Panel.SetActive (false);
		AudioMM_LevelLaunch.PlayScheduled (AudioSettings.dspTime);
	}
	/// <summary>
	/// Advances to the next scene, capped at 19, and loads it through the same fade.
	/// </summary>
	public void btNext(){
		NavmeshToPlatformerPoussin._nbPoussinsAtStart = 0;
		NavmeshToPlatformerPoussin._nbPoussinsRef = 0;
		JackBarauController._nbPoussins = 0;
		dir = -1;
		percent = 0;
		loadingBar.gameObject.SetActive (true);
		loadingText.color = new Color (loadingText.color.r, loadingText.color.g, loadingText.color.b, 0);
		sliderBackgroundImg.color = new Color (sliderBackgroundImg.color.r, sliderBackgroundImg.color.g, sliderBackgroundImg.color.b, 0);
		sliderFillImg.color = new Color (sliderFillImg.color.r, sliderFillImg.color.g, sliderFillImg.color.b, 0);
		loadingText.enabled = true;
		text.enabled = false;
		bAsyncLaunched = false;
		if (fromScene < 19) {
			fromScene++;
		}
		numLevelToLoad = fromScene;
		Panel.SetActive (false);
		AudioMM_LevelLaunch.PlayScheduled (AudioSettings.dspTime);


	}

	/// <summary>
	/// Returns to scene 0 through the same fade and loading path.
	/// </summary>
	public void btMM(){
		NavmeshToPlatformerPoussin._nbPoussinsAtStart = 0;
		NavmeshToPlatformerPoussin._nbPoussinsRef = 0;
		JackBarauController._nbPoussins = 0;
		dir = -1;
		percent = 0;
		PanelCountDown.SetActive (false);
		loadingBar.gameObject.SetActive (true);
		loadingText.color = new Color (loadingText.color.r, loadingText.color.g, loadingText.color.b, 0);
		sliderBackgroundImg.color = new Color (sliderBackgroundImg.color.r, sliderBackgroundImg.color.g, sliderBackgroundImg.color.b, 0);
		sliderFillImg.color = new Color (sliderFillImg.color.r, sliderFillImg.color.g, sliderFillImg.color.b, 0);
		loadingText.enabled = true;
		text.enabled = false;
		bAsyncLaunched = false;
		numLevelToLoad = 0;
		Panel.SetActive (false);
		AudioMM_BtClick.PlayScheduled (AudioSettings.dspTime);


	}




	/// <summary>
	/// Copies load progress to the bar once per frame until the scene switch completes.
	/// </summary>
	IEnumerator loadLevelWithBar(){
		async = SceneManager.LoadSceneAsync (numLevelToLoad);
		while (!async.isDone) {
			loadingBar.value = async.progress;
			yield return null;
		}
	}
	/// <summary>
	/// Waits for its slot on the Start timeline, then triggers the chick animation, plays the pop
	/// sound and bumps count.
	/// </summary>
	IEnumerator poussinPop(GameObject GO, float delayTime){
		yield return new WaitForSeconds (delayTime);
		Animator animator = GO.GetComponent<Animator> ();
		// Update the States
		animator.SetTrigger (CountStateTrigger);
		AudioMC_PoussinPop.PlayScheduled (AudioSettings.dspTime);
		count ++;

	}

	/// <summary>
	/// The Animator is fetched before the wait; an id outside 1 to 3 does nothing.
	/// </summary>
	IEnumerator starPop( int ids,float delayTime){
		Animator animator = StarsSpine.GetComponent<Animator> ();
		yield return new WaitForSeconds (delayTime);
		switch (ids){
		case 1:
			// Update the States
			animator.SetTrigger (StateTrigger1);
			AudioMC_Bling1.PlayScheduled (AudioSettings.dspTime);
			break;
		case 2:
			// Update the States
			animator.SetTrigger (StateTrigger2);
			AudioMC_Bling2.PlayScheduled (AudioSettings.dspTime);
			break;
		case 3:
			// Update the States
			animator.SetTrigger (StateTrigger3);
			AudioMC_Bling3.PlayScheduled (AudioSettings.dspTime);
			break;
		default:
			break;
		}

	}
	/// <summary>
	/// Invoked from Start. With a bottle, bSceneDone is set only later by btReturnFromParchemin, so
	/// the button panel waits until the letter is closed.
	/// </summary>
	public void sceneDone(){
		//on vérifie que l'on a bien une bouteille :
		if (bottleFound != 0) {
			StartCoroutine(showBottleFound(1.000f));
		} else {
			//sinon, on zappe !
			bSceneDone = true;
		}

	}

	/// <summary>
	/// After 1 s the bottle appears with its sound; the pop sound is scheduled 1.25 s later on the
	/// DSP clock, and the parchment opens 3.5 s after that.
	/// </summary>
	IEnumerator showBottleFound(float delayTime){

		yield return new WaitForSeconds (delayTime);
		AudioIG_Bottle.PlayScheduled (AudioSettings.dspTime);
		AudioMC_PoussinPop.PlayScheduled (AudioSettings.dspTime+1.25f);


		if (whichBottleFound == 11) {
			spineBottleFoundGold.SetActive (true);
		} else {
			
			spineBottleFound.SetActive (true);
		}
		textParchemin = PlayerPrefs.GetString ("TEXTPARCHEMIN" + whichBottleFound);
		StartCoroutine (showParchemin(3.500f));
	
	}


	//Snapshot
	public void captureAndShowImg(){
		// Renders the main camera once into a temporary texture, copies it into a Texture2D and
		// shows it on the RawImage at full alpha so Update can fade it. The target and active
		// textures are reset to null afterwards; otherwise the camera would keep rendering off
		// screen. Destroying the old image first frees the previous snapshot.
		rt = new RenderTexture (Screen.width,Screen.height,24);
		rt.Create ();
		Camera.main.targetTexture = rt;
		Camera.main.Render ();
		Destroy (image);
		image = new Texture2D(Screen.width,Screen.height,TextureFormat.RGB24,false);
		RenderTexture.active = rt;
		image.ReadPixels (new Rect (0, 0, Screen.width, Screen.height), 0, 0);
		image.Apply ();
		ri = RawImageForFade.GetComponent<RawImage> ();
		ri.enabled = true;
		ri.texture = image;
		ri.color = new Color (ri.color.r, ri.color.g, ri.color.b, 1);
		Camera.main.targetTexture = null;
		RenderTexture.active = null;
		Destroy (rt);
		percFade = 1.0f;
	}
	/// <summary>
	/// Covers the switch with a snapshot, shows the countdown panel, moves the group to z -20 and
	/// shifts the canvas down 3 units.
	/// </summary>
	void showCountDown(){
		captureAndShowImg ();
		PanelCountDown.SetActive (true);
		allButParcheminGameObjects.transform.position = new Vector3 (0, 0, -20);
		allButParcheminCanvas.transform.position += new Vector3 (0, -3, 0);
	}
	/// <summary>
	/// Hides the bottle, snapshots, moves the group to z -20 (btReturnFromParchemin restores 0) and
	/// shows the parchment with seal and signature hidden. The letter is shown as index+1, and
	/// NEWLINE markers in the stored text become line breaks.
	/// </summary>
	IEnumerator showParchemin(float delayTime){
		yield return new WaitForSeconds (delayTime);
		spineBottleFound.SetActive (false);
		spineBottleFoundGold.SetActive (false);

		captureAndShowImg ();
		allButParcheminGameObjects.transform.position = new Vector3 (0, 0, -20);
		PanelParchemin.SetActive (true);
		panelParcheminSceau.SetActive (false);
		panelParcheminSign.SetActive (false);
	
		if (simpleTestFirstTime._bFrench) {
			textNumParcheminActual.text = "Lettre N°" + (whichBottleFound + 1) ;
		} else {
			textNumParcheminActual.text = "Letter N°" + (whichBottleFound + 1) ;
		}
		message = textParchemin;
		message = message.Replace ("NEWLINE", "\n");


		StartCoroutine ("TypeText",textParcheminActual);
		AudioMM_BtParcheminOpen.PlayScheduled (AudioSettings.dspTime);
		yield return null;

	}
	public IEnumerator TypeText(Text txt)
	{
		// Clearing the text and bSkip here means a click made before the letter opens cannot skip
		// it; the 1 s wait lets the parchment appear first.
		txt.text = string.Empty;
		bSkip = false;
		yield return new WaitForSeconds(1.0f);
		// After the last letter, the signature appears 0.25 s later and the stamp 0.45 s after
		// that, each with its sound.
		foreach (char letter in message.ToCharArray())
		{
			txt.text += letter;
			if (bSkip == false) {
				if (letter != ' ') {
					yield return new WaitForSeconds (letterPause);
				} else {
					yield return new WaitForSeconds (0.025f);
				}
			}
		}
		yield return new WaitForSeconds(0.250f);
		AudioMM_Sign.PlayScheduled (AudioSettings.dspTime);
		panelParcheminSign.SetActive (true);
		yield return new WaitForSeconds(0.450f);
		AudioMM_Stamp.PlayScheduled (AudioSettings.dspTime);

		panelParcheminSceau.SetActive (true);

	}
	/// <summary>
	/// Snapshots to cross-fade back, restores the group to origin, hides the parchment parts and
	/// sets bSceneDone, so Update shows the button panel on the next frame.
	/// </summary>
	public void btReturnFromParchemin(){
		captureAndShowImg ();
		allButParcheminGameObjects.transform.position = new Vector3 (0, 0, 0);
		allButParcheminCanvas.SetActive (true);
		PanelParchemin.SetActive (false);
		panelParcheminSceau.SetActive (false);
		panelParcheminSign.SetActive (false);
		bSceneDone = true;
		AudioMM_BtClickOff.PlayScheduled (AudioSettings.dspTime);
	}



	//Triggered
	public void manageMixer(){
		// Sets target levels only; Update eases the mixer toward them over following frames.
		if (bSoundIsOn) { 
			percentFXWanted = 1.000f;
		} else {
			percentFXWanted = 0.000f;
		}
		if (bMusicIsOn) { 
			percentMusicWanted = 1.000f;
		} else {
			percentMusicWanted = 0.000f;
		}
	}
}
