/*
 * Plays a scripted dialogue cutscene when an object named JackPlatform enters this trigger, or
 * when triggerLoose is called. prepareDialog arms it. Update then fades in the black bars and
 * steps through dialogList or dialogListEN one line at a time. For each line it types the text
 * with the TypeText coroutine, points the ConstrainedCamera at that line's speaker and fires the
 * Animator trigger chosen by persoAnimList. bPhraseTyping is the handshake between the two: Update
 * advances only once the coroutine clears it. When the lines run out, or skip is called,
 * everything fades out and the camera is restored; depending on cinematicType and bLevel5_10_15,
 * EndLevel may then be scheduled.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Cinematic : MonoBehaviour {

    /// <summary>
    /// Animator trigger names sent to speakers: Blabla1 to Blabla6 go with SpeakA to SpeakF in
    /// Update's switch, the pause trigger stops a speaker, and Win and Loose go with EndWin and
    /// EndLoose.
    /// </summary>
    public static string Blabla1StateTrigger = "TriggerBlabla1";
    public static string Blabla2StateTrigger = "TriggerBlabla2";
    public static string Blabla3StateTrigger = "TriggerBlabla3";
    public static string Blabla4StateTrigger = "TriggerBlabla4";
    public static string Blabla5StateTrigger = "TriggerBlabla5";
    public static string Blabla6StateTrigger = "TriggerBlabla6";
    public static string BlablaPauseStateTrigger = "TriggerBlablaPause";
    public static string WinStateTrigger = "TriggerWin";
    public static string LooseStateTrigger = "TriggerLoose";

    /// <summary>
    /// Normal and Scenar start on trigger entry and can be skipped; EndLoose and EndWin start
    /// depending on JackBarauController._nbPoussins and are not skippable.
    /// </summary>
    public enum CinematicType
    {
        Normal,
        EndLoose,
        EndWin,
		Scenar
    }
    /// <summary>
    /// When set, a finished cutscene that is not EndWin moves EngineJackBarau._witchSceneNext to
    /// the next build index before scheduling EndLevel.
    /// </summary>
    public bool bLevel5_10_15;
    public Camera cam;
    public float oldCamSize;
    public ConstrainedCamera ccam;
    public Transform oldProta;
    /// <summary>
    /// persoList, persoAnimList, dialogList, dialogListEN and camSizeToProtaList are parallel
    /// arrays read at idDialog, so each needs at least dialogList.Length entries; a null persoList
    /// entry gives a line with no animation and no camera retarget.
    /// </summary>
    public GameObject[] persoList;
    public persoAnim[] persoAnimList;
    public string[] dialogList;
    public string[] dialogListEN;
    public float[] camSizeToProtaList;
    public int idDialog;
    public Image imgblk;
    public Image imgblkup;
    /// <summary>
    /// Fade parameter: overlay alpha is 1 - lapsImgBlk, so 1 means transparent and 0 fully shown.
    /// </summary>
    public float lapsImgBlk;
    /// <summary>
    /// True from the start of TypeText until its closing 0.5 s pause ends; Update moves to the next
    /// line only when it is false.
    /// </summary>
    public bool bPhraseTyping;
    public float refLapsPhrase;
    public bool bDialogTriggered;
    public bool bEndingDialog;
    public Text textDialog;
    public GameObject buttonSkip;
    public Text textSkip;
    public CinematicType cinematicType;
    int cpt;
    /// <summary>
    /// Speaker of the current line, kept so its animation can be paused when the next line changes
    /// speaker.
    /// </summary>
    GameObject prota;
    public GameObject jack;
    private float letterPause = 0.07f;
    
    public enum persoAnim
    {
        Idle,
        SpeakA,
        SpeakB,
        SpeakC,
        SpeakD,
        SpeakE,
        SpeakF,
        EndLoose,
        EndWin
    }
    
	void Start () {

        // The camera's current follow target is cached so the end of the cutscene can hand it
        // back.
        cam = Camera.main;
        ccam = cam.GetComponent<ConstrainedCamera>();
        oldProta = ccam.target;
        bDialogTriggered = bEndingDialog = false;
        // Falls back to 2 when the Inspector leaves it zero or negative.
        if (refLapsPhrase <= 0f)
        {
            refLapsPhrase = 2f;
        }
        lapsImgBlk = 0f;
        // Needs scene objects named ImageBlackForCinematic_Down and ImageBlackForCinematic_Up,
        // each with a child named Text: the first carries the dialogue, the second the skip label.
        // All four graphics start transparent.
        GameObject go = GameObject.Find("ImageBlackForCinematic_Down");
        imgblk = go.GetComponent<Image>();
        imgblk.color = new Color(0f, 0f, 0f, 0f);
        go = GameObject.Find("ImageBlackForCinematic_Up");
        imgblkup = go.GetComponent<Image>();
        imgblkup.color = new Color(0f, 0f, 0f, 0f);
        textDialog = imgblk.transform.FindChild("Text").GetComponent<Text>();
        textDialog.color = new Color(1f, 1f, 1f, 0f);
        textSkip = go.transform.FindChild("Text").GetComponent<Text>();
        textSkip.color = new Color(1f, 1f, 1f, 0f);
        // The label language follows the same flag that picks dialogList over dialogListEN.
        if (simpleTestFirstTime._bFrench)
        {
            textSkip.text = "(Passer la cinématique)";
        }
        else
        {
            textSkip.text = "(Skip the cinematic)";
        }

	}
	
	// Update is called once per frame
	void Update () {

        // Nothing runs until prepareDialog sets bDialogTriggered; bEndingDialog then selects the
        // closing fade or the dialogue loop.
        if (bDialogTriggered)
        {
            if (bEndingDialog)
            {
                print("theend...");
                // lapsImgBlk climbs by half the frame time, so a full fade-out takes two seconds;
                // a skip during the opening fade starts from the current value and finishes
                // sooner.
                lapsImgBlk += Time.deltaTime / 2f;
                if (lapsImgBlk >= 1f)
                {
                    lapsImgBlk = 1f;
                    imgblk.color = new Color(0f, 0f, 0f, 0f);
                    imgblkup.color = new Color(0f, 0f, 0f, 0f);
                    textDialog.color = new Color(1f, 1f, 1f, 0f);
                    textSkip.color = new Color(1f, 1f, 1f, 0f);
                    cam.orthographicSize = oldCamSize;
                    ccam.target = oldProta;
                    // Each listed object whose name does not contain Jack gets the pause trigger;
                    // null entries and objects without an Animator are passed over.
                    foreach (GameObject go in persoList)
                    {
                        Debug.Log(go != null ? go.name : "null");
                        if (go != null && !go.name.Contains("Jack") && go.GetComponent<Animator>() != null)
                        {
                            go.GetComponent<Animator>().SetTrigger(BlablaPauseStateTrigger);
                        }
                    }
					engineMM._bFirstCinematicEnded = true;
					print("INVOKE");
                    // Branch order matters: EndLoose with bLevel5_10_15 set falls through to the
                    // level-advance branch. Only Normal or Scenar without that flag reach the last
                    // branch, which just takes jack out of the talking state and ends no level.
                    if (!bLevel5_10_15 && cinematicType == CinematicType.EndLoose)
                    {
						Invoke ("EndLevel", 1.3f);
                    }
					else if(cinematicType == CinematicType.EndWin)
					{
						Invoke ("EndLevel", 2.0f);
					}
					else if (bLevel5_10_15)
					{
						// Example: in build index 10 the next scene is 11, and NUMLEVELACTUAL is
						// raised from 5 to 6 only if it equals 5; any other stored value is left
						// as is.
						EngineJackBarau._witchSceneNext = UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex + 1;
						if (PlayerPrefs.GetInt ("NUMLEVELACTUAL") == EngineJackBarau._witchSceneNext - 6) 
						{
							PlayerPrefs.SetInt ("NUMLEVELACTUAL", EngineJackBarau._witchSceneNext - 5);
						}
						Invoke ("EndLevel", 2.0f);
					}
					else
					{
						jack.GetComponent<Animator> ().SetBool (JackBarauController.BlablaStateBool, false);
					}
					this.gameObject.SetActive(false);

                    return;
                }
                // Overlays and texts fade out together while the camera size eases back toward the
                // size saved in prepareDialog.
                imgblk.color = new Color(0f, 0f, 0f, 1f - lapsImgBlk);
                imgblkup.color = new Color(0f, 0f, 0f, 1f - lapsImgBlk);
                textDialog.color = new Color(1f, 1f, 1f, 1f - lapsImgBlk);
                textSkip.color = new Color(1f, 1f, 1f, 1f - lapsImgBlk);
                cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, oldCamSize, lapsImgBlk);
            }
            else
            {
                // lapsImgBlk falls from 1 to 0 over two seconds and is held at 0; advancing the
                // dialogue does not wait for this fade.
                lapsImgBlk -= Time.deltaTime / 2f;
                if (lapsImgBlk < 0f)
                {
                    lapsImgBlk = 0f;
                }
                imgblk.color = new Color(0f, 0f, 0f, 1f - lapsImgBlk);
                imgblkup.color = new Color(0f, 0f, 0f, 1f - lapsImgBlk);
                textDialog.color = new Color(1f, 1f, 1f, 1f - lapsImgBlk);
                textSkip.color = new Color(1f, 1f, 1f, 1f - lapsImgBlk);
                if (!bPhraseTyping)
                {
                    // StartCoroutine runs TypeText up to its first yield at once, so bPhraseTyping
                    // is true again before the next frame and the index cannot advance twice.
                    idDialog++;
                    if (idDialog >= dialogList.Length)
                    {
                        // The closing fade begins on the following frames.
                        bEndingDialog = true;
                    }
                    else
                    {
                        // The previous speaker is paused only when the next line belongs to no
                        // object or to a differently named one, so the same speaker keeps animating.
                        if (prota != null && prota.GetComponent<Animator>() != null && (persoList[idDialog] == null || prota.name != persoList[idDialog].name))
                        {
                            prota.GetComponent<Animator>().SetTrigger(BlablaPauseStateTrigger);
                        }
                        if (simpleTestFirstTime._bFrench)
                        {
                            StartCoroutine("TypeText", dialogList[idDialog]);
                        }
                        else
                        {
                            StartCoroutine("TypeText", dialogListEN[idDialog]);
                        }
                        prota = persoList[idDialog];
                        if (prota != null && prota.GetComponent<Animator>() != null)
                        {
                            // persoAnimList picks the trigger for the new speaker; Idle sends the
                            // pause trigger instead of a speaking one.
                            switch (persoAnimList[idDialog])
                            {
                                case persoAnim.Idle:
                                    prota.GetComponent<Animator>().SetTrigger(BlablaPauseStateTrigger);
                                    break;
                                case persoAnim.SpeakA:
                                    prota.GetComponent<Animator>().SetTrigger(Blabla1StateTrigger);
                                    break;

                                case persoAnim.SpeakB:
                                prota.GetComponent<Animator>().SetTrigger(Blabla2StateTrigger);
                                    break;

                                case persoAnim.SpeakC:
                                 prota.GetComponent<Animator>().SetTrigger(Blabla3StateTrigger);
                                    break;

                                case persoAnim.SpeakD:
                                  prota.GetComponent<Animator>().SetTrigger(Blabla4StateTrigger);
                                    break;

                                case persoAnim.SpeakE:
                                 prota.GetComponent<Animator>().SetTrigger(Blabla5StateTrigger);
                                    break;

                                case persoAnim.SpeakF:
                                 prota.GetComponent<Animator>().SetTrigger(Blabla6StateTrigger);
                                    break;
                                case persoAnim.EndLoose:
                                   prota.GetComponent<Animator>().SetTrigger(LooseStateTrigger);
                                   break;
                                 case persoAnim.EndWin:
                                    prota.GetComponent<Animator>().SetTrigger(WinStateTrigger);
                                    break;

                            }
                        }
                        if (prota != null)
                        {
                            // The camera retargets only to a real speaker; a null entry leaves it
                            // on the previous one.
                            ccam.target = prota.transform;
                        }
                    }
                }
                else
                {
                    // While a line types, the size moves toward that line's camSizeToProtaList
                    // value by a fraction of the gap equal to the frame time.
                    cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, camSizeToProtaList[idDialog], Time.deltaTime);
                }

                
            }
        }
	
	}
    /// <summary>
    /// Appends one character per wait, 0.07 s after a non-space and 0.05 s after a space, then
    /// holds 0.5 s. Example: "Hi yo" takes 4 × 0.07 + 0.05 + 0.5 = 0.83 s; an empty message still
    /// holds 0.5 s.
    /// </summary>
    public IEnumerator TypeText(string message)
    {
        bPhraseTyping = true;
        textDialog.text = string.Empty;
        foreach(char letter in message.ToCharArray())
        {

            textDialog.text += letter;
            if (letter != ' ')
            {
                yield return new WaitForSeconds(letterPause);
            }
            else
            {
                yield return new WaitForSeconds(0.05f);
            }
        }
        yield return new WaitForSeconds(0.5f);
        bPhraseTyping = false;
    }

    /// <summary>
    /// Both JackBarauController and EngineJackBarau are put into InCinematic and jack is set
    /// talking. The camera box is widened 10 units in +x and -y. jack must already be assigned, as
    /// OnTriggerEnter does before calling this.
    /// </summary>
    public void triggerLoose()
    {

        JackBarauController._fsm = JackBarauController.FSM.InCinematic;
        jack.GetComponent<Animator>().SetBool(JackBarauController.BlablaStateBool, true);
        cinematicType = CinematicType.EndLoose;
        prepareDialog();
        ccam.max.x += 10f;
        ccam.min.y -= 10f;
        EngineJackBarau._fsm = EngineJackBarau.FSM.InCinematic;
    }

    void OnTriggerEnter(Collider coll)
    {
        // A hit on a child named Influence is redirected to its parent, so the name check below
        // sees the platform object itself.
        GameObject go = coll.gameObject;
        if (go.name == "Influence")
        {
            go = coll.transform.parent.gameObject;
        }

        // A cutscene already running ignores a second entry (Jack and his Influence child).
        if (go.name == "JackPlatform" && !bDialogTriggered)
        {
            jack = go;
            switch (cinematicType)
            {
                case CinematicType.Normal:
                    jack.GetComponent<Animator>().SetBool(JackBarauController.BlablaStateBool, true);
                    prepareDialog();
                    break;
				case CinematicType.Scenar:
					jack.GetComponent<Animator>().SetBool(JackBarauController.BlablaStateBool, true);
					prepareDialog();
				break;
                // The losing cutscene plays only when no _nbPoussins remain; otherwise this
                // component is switched off. Either way the skip label is hidden, matching skip()
                // ignoring end types.
                case CinematicType.EndLoose:
                    if (JackBarauController._nbPoussins > 0)
                    {
                        this.enabled = false;
                    }
                    else
                    {
                        triggerLoose();
                    }
                    textSkip.enabled = false;
                    break;
                // The mirror of EndLoose: it runs only with at least one _nbPoussins left, making
                // the same state changes as triggerLoose.
                case CinematicType.EndWin:
                    if (JackBarauController._nbPoussins > 0)
                    {
                        JackBarauController._fsm = JackBarauController.FSM.InCinematic;
                        jack.GetComponent<Animator>().SetBool(JackBarauController.BlablaStateBool, true);
                        prepareDialog();
                        ccam.max.x += 10f;
                        ccam.min.y -= 10f;
                        EngineJackBarau._fsm = EngineJackBarau.FSM.InCinematic;
                    }
                    else
                    {
                        this.enabled = false;
                    }
                    textSkip.enabled = false;
                    break;
            }
        }
    }

    public void prepareDialog()
    {
        // Resets to before the first line and saves the camera size for the restore. lapsImgBlk 1
        // leaves the overlays transparent so that Update fades them in.
        idDialog = -1;
        prota = null;
        bDialogTriggered = true;
        // A cutscene that an end trigger switched off still starts here, so Update must run.
        this.enabled = true;
        oldCamSize = cam.orthographicSize;
        bEndingDialog = false;
        lapsImgBlk = 1f;
        imgblk.color = new Color(0f, 0f, 0f, 1f - lapsImgBlk);
        imgblkup.color = new Color(0f, 0f, 0f, 1f - lapsImgBlk);
        textDialog.color = new Color(1f, 1f, 1f, 1f - lapsImgBlk);
        textSkip.color = new Color(1f, 1f, 1f, 1f - lapsImgBlk);
    }

    /// <summary>
    /// The closing fade starts from whatever alpha the opening fade had reached.
    /// </summary>
    public void skip()
    {
        if (cinematicType == CinematicType.Normal || cinematicType == CinematicType.Scenar)
        {
            bEndingDialog = true;
        }
    }

	void EndLevel()
	{
		// Level results go to PlayerPrefs: the start count, JackBarauController._oldNbPoussins,
		// this scene's build index and the bottle flag. It then sets EngineJackBarau to
		// FadeOutAndChangeScene and loads no scene itself.
		print ("END LEVEL");
		PlayerPrefs.SetInt ("NbPoussinAtStart", NavmeshToPlatformerPoussin._nbPoussinsAtStart);
        PlayerPrefs.SetInt("NbPoussinSaved", JackBarauController._oldNbPoussins);
        PlayerPrefs.SetInt ("FromScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene ().buildIndex);
		// Stored as 1 or 0, since PlayerPrefs has no bool type.
		if (JackBarauController._bottleFound.IsActive ()) {
			PlayerPrefs.SetInt ("bottleFound", 1);
		} else 
		{
			PlayerPrefs.SetInt ("bottleFound", 0);	
		}
		EngineJackBarau._fsm = EngineJackBarau.FSM.FadeOutAndChangeScene;
	}
}
