/*
 * Runs a main-menu scene as a state machine: Start reads saved progress, bottle flags and audio
 * toggles from PlayerPrefs, then picks the first state from a flag on a persistent
 * "simpleTestFirstTime" object, and Update advances whichever state is current on each frame. The
 * button handlers swap which panels are active and set the next state. Before doing so they call
 * captureAndShowImg, which freezes the old screen into a full-screen RawImage at full opacity so
 * that the state's fade block in Update can dissolve it. FX and music volumes are eased toward
 * target fractions and written to the mixer in decibels. Choosing a level leads to the Loading
 * state, which starts an asynchronous scene load behind a progress bar, while opening a letter
 * types its text through a coroutine that re-checks the state between steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.Audio;

using UnityEngine.SceneManagement;

public class engineMM : MonoBehaviour
{
    public GameObject RawImageForFade;
    /// <summary>
    /// Holds the snapshot overlay only while a fade runs; captureAndShowImg sets it, and each
    /// state's fade block disables it and sets it back to null once percFade reaches zero.
    /// </summary>
    private RawImage ri;

    /// <summary>
    /// Each value has a case in the switch in Update; prepanelTitle only waits for the first
    /// snapshot to fade and then moves on to panelTitle.
    /// </summary>
    public enum FSM
    {
        prepanelTitle,
        panelTitle,
        panelTitleOut,
        MapIsland,
        Bottles,
        Parchemin,
        Loading,
        Options
    };

    public GameObject panelTitle;
    RectTransform rectTTitle;
    public GameObject panelMapIsland;
    public GameObject panelMapIslandEN;
    public GameObject TextNbBottles;
    public GameObject imagePath;

    public GameObject panelOptions;
    public GameObject panelOptionsEN;
    public Toggle toggleSound;
    public Toggle toggleMusic;

    public GameObject panelBottles;
    public GameObject panelParchemin;
    public GameObject panelParcheminSceau;
    public GameObject panelParcheminSign;

    public GameObject panelLoading;
    public GameObject panelLoadingEN;

    public GameObject SpriteForFadeSpineAndUIs;
    SpriteRenderer sprSpriteForFadeSpineAndUIs;

    /// <summary>
    /// Alpha of the snapshot overlay; captureAndShowImg resets it to 1, and most states lower it by
    /// 1 per second, so a cross-fade lasts about one second.
    /// </summary>
    private float percFade;

    /// <summary>
    /// Button i is interactable only when i is at most numLevelActual, for example level 2 enables
    /// buttons 0, 1 and 2.
    /// </summary>
    public Button[] btLvl;
    public int numLevelActual;

    public FSM fsm;

    public string[] allTextsParchemin;
    public string[] allTextsParcheminEN;
    public Text textParcheminActual;
    public Text textNumParcheminActual;

    public Image ImageMapIslandNite;

    public Image ImageFade;
    public GameObject Title;
    public GameObject CloudRight;
    public GameObject CloudLeft;
    public GameObject CacheSombre;
    /// <summary>
    /// Title-screen progress: it rises from 0 to 1 in panelTitle, is reset by the click, then rises
    /// from 0 to 0.5 in panelTitleOut.
    /// </summary>
    float perc;

    /// <summary>
    /// images and bts are parallel arrays indexed by bottle number; btBottles enables exactly one
    /// element of each pair depending on the saved PARCHEMIN flag.
    /// </summary>
    public Image[] images;
    public Image[] bts;
    public int parcheminSelected;

    /// <summary>
    /// Grows in the Loading state once the fade is over; passing 1 triggers the asynchronous load.
    /// </summary>
    public float percentAlpha;

    /// <summary>
    /// selectSize bounces between 0 and 1 and selectDir is its signed rate, which is negated at
    /// each end.
    /// </summary>
    public float selectSize;
    public float selectDir;

    public Text loadingText;
    public Slider loadingBar;
    Image sliderBackgroundImg;
    Image sliderFillImg;

    private AsyncOperation async;

    /// <summary>
    /// Set when the load coroutine starts; it also stops percentAlpha from growing, and because
    /// percentAlpha is then clamped to exactly 1, the greater-than test fails and the coroutine is
    /// started once.
    /// </summary>
    bool bAsyncLaunched;
    public int numLevelNext;

    /// <summary>
    /// Screen width relative to 2560 pixels, so a 1280-pixel-wide screen gives 0.5; it scales the
    /// map image's pivot height.
    /// </summary>
    public float ratioPivotY;
    RectTransform rectTImageMapIslandNite;

    public AudioSource AudioMM_BtClick;
    public AudioSource AudioMM_BtClickOff;
    public AudioSource AudioMM_BtParcheminOpen;
    public AudioSource AudioMM_Options_SwitchOn;
    public AudioSource AudioMM_Options_SwitchOff;
    public AudioSource AudioMM_Sign;
    public AudioSource AudioMM_Stamp;
    public AudioSource AudioMM_Intro;
    public AudioSource AudioMM_LevelLaunch;
    public AudioSource AudioMM_Music;
    public static bool _bFirstCinematicEnded;

    /// <summary>
    /// Current fraction of full volume for each group, eased toward the matching Wanted value;
    /// Update maps a fraction p to p*80-80 dB, so 1 gives 0 dB, 0.5 gives -40 dB and 0 gives -80
    /// dB.
    /// </summary>
    public float percentFX;
    public float percentMusic;
    public float percentFXWanted;
    public float percentMusicWanted;

    /// <summary>
    /// rt and image hold the latest screen snapshot; rt is destroyed after each capture, and image
    /// is destroyed and recreated on the next capture.
    /// </summary>
    public RenderTexture rt;
    public Texture2D image;
    
    int cpt;
    /// <summary>
    /// Letter text typed by TypeText; btParchemin fills it in with each NEWLINE token already
    /// turned into a line break.
    /// </summary>
    private string message;
    /// <summary>
    /// Delay after each typed character that is not a space; spaces wait 0.025 s instead.
    /// </summary>
    public float letterPause = 0.075f;

    /// <summary>
    /// When true, TypeText appends the remaining characters without waiting.
    /// </summary>
    public bool bSkip;
    /// <summary>
    /// Only set after a frame in the Parchemin state with no mouse release, so the click that
    /// opened the letter cannot also skip its typing.
    /// </summary>
    public bool bSkipAllowed;

    public AudioMixer myAM;
    public AudioMixerGroup[] myAMG_MM_Music;
    public AudioMixerGroup[] myAMG_MM_FX;
    public AudioMixerGroup[] myAMG_IG_FX;
    public AudioMixerGroup[] myAMG_IG_Music;

    /// <summary>
    /// These flags are read by manageMixer to choose the volume targets.
    /// </summary>
    public bool bSoundIsOn;
    public bool bMusicIsOn;
    
    void Start()
    {
        // Only the title panel starts visible; the branches below decide what replaces it.
        panelTitle.SetActive( true );
        panelMapIsland.SetActive( false );
        panelMapIslandEN.SetActive(false);
        imagePath.SetActive(false);
        panelOptions.SetActive( false );
        panelOptionsEN.SetActive(false);
        panelBottles.SetActive( false );
        panelParchemin.SetActive( false );
        panelLoading.SetActive( false );
        panelLoadingEN.SetActive(false);

        //Transparentize image
        sprSpriteForFadeSpineAndUIs = SpriteForFadeSpineAndUIs.GetComponent<SpriteRenderer>();
        sprSpriteForFadeSpineAndUIs.color = new Color(sprSpriteForFadeSpineAndUIs.color.r, sprSpriteForFadeSpineAndUIs.color.g, sprSpriteForFadeSpineAndUIs.color.b, 0f);

        //Load current lvl and activate button
        numLevelActual = PlayerPrefs.GetInt("NUMLEVELACTUAL");
        if(numLevelActual<0)
        {
            numLevelActual = 0;
            PlayerPrefs.SetInt("NUMLEVELACTUAL", numLevelActual);
        }
        for (int i = 0; i < btLvl.Length; i++)
        {
            if(i <= numLevelActual)
            {
                btLvl[i].interactable = true;
            }else
            {
                btLvl[i].interactable = false;
            }
                        
        }

        //Get access to progress bar components
        sliderBackgroundImg = loadingBar.gameObject.transform.FindChild("Background").GetComponent<Image>();
        sliderFillImg = loadingBar.gameObject.transform.FindChild("Fill Area").transform.FindChild("Fill").GetComponent<Image>();
        
        //Starter par défault de l'oscillation sur le level courant
        selectSize = 1.6f;
        selectDir = 7.5f;

        //Ajustement de la position du titre SpiritIsland
        rectTTitle = panelTitle.GetComponent<RectTransform>();
        rectTImageMapIslandNite = ImageMapIslandNite.GetComponent<RectTransform>();
        ratioPivotY = Screen.width / 2560f;
        // The title pivot height falls linearly with screen width: 1024 px gives 1.125 and 2560 px
        // gives 1.125-0.2 = 0.925.
        float coefPivotTitle = (Screen.width-1024)/1536f;
        coefPivotTitle = 1.125f + coefPivotTitle * (-0.2f);
        rectTTitle.pivot = new Vector2(0.5f, coefPivotTitle);
        // At 2560 px the map pivot height is 0.15, and at 1280 px it is 0.075.
        rectTImageMapIslandNite.pivot = new Vector2(0.5f, 0.15f * ratioPivotY);

        ri = null;

        // This needs an object named simpleTestFirstTime in the scene. On a first run, the map and
        // title decor are hidden while the snapshot is taken and then shown again, so the fade in
        // prepanelTitle dissolves a bare screen to reveal the title.
        bool bFirstTime = GameObject.Find("simpleTestFirstTime").GetComponent<simpleTestFirstTime>().bFirstTime;
        if (bFirstTime == true)
        {
            ImageFade.color = new Color(ImageFade.color.r, ImageFade.color.g, ImageFade.color.b, 0f);
            perc = 0f;
            ImageMapIslandNite.gameObject.SetActive(false);
            Title.SetActive(false);
            CloudRight.SetActive(false);
            CloudLeft.SetActive(false);
            CacheSombre.SetActive(false);

            captureAndShowImg();

            ImageMapIslandNite.gameObject.SetActive(true);
            Title.SetActive(true);
            CloudRight.SetActive(true);
            CloudLeft.SetActive(true);
            CacheSombre.SetActive(true);

            fsm = FSM.prepanelTitle;
        }
        else//Launched from other scenes
        {
            ImageMapIslandNite.gameObject.SetActive(false);
            Title.SetActive(false);
            CloudRight.SetActive(false);
            CloudLeft.SetActive(false);
            CacheSombre.SetActive(false);

            ImageFade.color = new Color(ImageFade.color.r, ImageFade.color.g, ImageFade.color.b, 0.5f);
            
            captureAndShowImg();
            
            if (simpleTestFirstTime._bFrench == true)
            {
                panelMapIsland.SetActive(true);
            }
            else
            {
                panelMapIslandEN.SetActive(true);
            }
            imagePath.SetActive(true);
            panelOptions.SetActive(false);
            panelOptionsEN.SetActive(false);
            panelBottles.SetActive(false);
            panelParchemin.SetActive(false);
            panelLoading.SetActive(false);
            panelLoadingEN.SetActive(false);
            
            ImageMapIslandNite.gameObject.SetActive(true);
            ImageMapIslandNite.transform.localScale = Vector3.Lerp(new Vector3(1f, 1f, 1f), new Vector3(2f, 2f, 2f), 1f);
            rectTImageMapIslandNite.pivot = Vector2.Lerp(new Vector2(0.5f, 0.15f * ratioPivotY), new Vector2(0.5f, 0.225f * ratioPivotY), 1f);

            _bFirstCinematicEnded = false;
            AudioMM_Music.PlayScheduled(AudioSettings.dspTime);

            fsm = FSM.MapIsland;
        }
        // Clearing the flag sends later loads of this scene into the else branch, as long as the
        // object survives the scene change.
        GameObject.Find("simpleTestFirstTime").GetComponent<simpleTestFirstTime>().bFirstTime = false;

        // Counts saved flags equal to 1; with three flags set the label reads "3/12 Bottles" in
        // English.
        int nbBottlesFound = 0;
        for (int i = 0; i != images.Length; i++)
        {
            if (PlayerPrefs.GetInt("PARCHEMIN" + i) == 1)
            {
                nbBottlesFound++;
            }
        }

        if (simpleTestFirstTime._bFrench == true)
        {
            TextNbBottles.GetComponent<Text>().text = nbBottlesFound + "/12 Bouteilles";
        }
        else
        {
            TextNbBottles.GetComponent<Text>().text = nbBottlesFound + "/12 Bottles";
        }

        //Récupérer l'activation séparé de part et d'autre du mixer
        myAMG_MM_FX = myAM.FindMatchingGroups("MM_FX");
        myAMG_MM_Music = myAM.FindMatchingGroups("MM_Music");
        myAMG_IG_FX = myAM.FindMatchingGroups("IG_FXTOT");
        myAMG_IG_Music = myAM.FindMatchingGroups("IG_Music");
        // The toggle checks below set both the targets and the current values directly, so the
        // menu starts at the saved levels with no easing.
        manageMixer();
        // The in-game groups are pinned to -80 dB while the menu is shown.
        myAMG_IG_Music[0].audioMixer.SetFloat("IG_FXTOT_Volume", -80f);
        myAMG_IG_Music[0].audioMixer.SetFloat("IG_Music_Volume", -80f);

        //Check sonore
        if (PlayerPrefs.GetInt("TOGGLESOUND") == 0)
        {
            toggleSound.isOn = bSoundIsOn = true;
            percentFX = 1f;
            percentFXWanted = 1f;
            myAMG_IG_Music[0].audioMixer.SetFloat("MM_FX_Volume", 0f);
        }
        else
        {
            toggleSound.isOn = bSoundIsOn = false;
            percentFX = 0f;
            percentFXWanted = 0f;
            myAMG_IG_Music[0].audioMixer.SetFloat("MM_FX_Volume", -80f);
        }
        if (PlayerPrefs.GetInt("TOGGLEMUSIC") == 0)
        {
            toggleMusic.isOn = bMusicIsOn = true;
            percentMusic = 1f;
            percentMusicWanted = 1f;
            myAMG_IG_Music[0].audioMixer.SetFloat("MM_Music_Volume", 0f);
        }
        else
        {
            toggleMusic.isOn = bMusicIsOn = false;
            percentMusic = 0f;
            percentMusicWanted = 0f;
            myAMG_IG_Music[0].audioMixer.SetFloat("MM_Music_Volume", -80f);
        }

        // Each launch copies the current language's letter texts into the TEXTPARCHEMIN keys. In
        // English the loop reads allTextsParcheminEN with the French array's length, so that array
        // must be at least as long.
        for (int i = 0; i != allTextsParchemin.Length; i++)
        {
            if (simpleTestFirstTime._bFrench == true)
            {
                PlayerPrefs.SetString("TEXTPARCHEMIN" + i, allTextsParchemin[i]);
            }
            else
            {
                PlayerPrefs.SetString("TEXTPARCHEMIN" + i, allTextsParcheminEN[i]);
            }
        }
    }

    /// <summary>
    /// Levels below lvl get all three STAR flags set to 1, and levels from lvl up to the last
    /// button are cleared to 0; for example, lvl 3 with 10 buttons sets levels 0 to 2 and clears 3
    /// to 9. Both loops stop on equality, so lvl must lie between 0 and btLvl.Length.
    /// </summary>
    public void resetStarsFromLvl(int lvl)
    {
        int i;
        for (i = 0; i != lvl; i++)
        {
            PlayerPrefs.SetInt("STAR1" + i, 1);
            PlayerPrefs.SetInt("STAR2" + i, 1);
            PlayerPrefs.SetInt("STAR3" + i, 1);
        }
        for (; i != btLvl.Length; i++)
        {
            PlayerPrefs.SetInt("STAR1" + i, 0);
            PlayerPrefs.SetInt("STAR2" + i, 0);
            PlayerPrefs.SetInt("STAR3" + i, 0);
        }
    }

    /// <summary>
    /// Mode 0 returns to the first level with no stars and mode 1 unlocks the last level with every
    /// earlier level starred. Any other mode picks a random level, and because Random.Range on
    /// integers excludes its maximum, 10 buttons give 1 to 7. The scene then reloads so Start reads
    /// the new progress.
    /// </summary>
    public void cheatLvl(int whichcheat)
    {
        if (whichcheat == 0)
        {
            numLevelActual = 0;
            resetStarsFromLvl(numLevelActual);
            PlayerPrefs.SetInt("NUMLEVELACTUAL", numLevelActual);
        }
        else if (whichcheat == 1)
        {
            numLevelActual = btLvl.Length - 1;
            PlayerPrefs.SetInt("NUMLEVELACTUAL", numLevelActual);
            resetStarsFromLvl(numLevelActual);
        }
        else
        {
            numLevelActual = Random.Range(1, btLvl.Length - 2);
            PlayerPrefs.SetInt("NUMLEVELACTUAL", numLevelActual);
            resetStarsFromLvl(numLevelActual);
        }
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    void Update()
    {
        // A Lerp with t = deltaTime closes about deltaTime of the remaining gap each frame (about
        // 1.7 percent at 60 fps), so the volume changes quickly at first and slows near the
        // target.
        if(percentFX!= percentFXWanted)
        {
            percentFX = Mathf.Lerp(percentFX, percentFXWanted, Time.deltaTime);
            myAMG_MM_FX[0].audioMixer.SetFloat("MM_FX_Volume", (percentFX * 80f - 80f));
        }
        if (percentMusic != percentMusicWanted)
        {
            percentMusic = Mathf.Lerp(percentMusic, percentMusicWanted, Time.deltaTime);
            myAMG_MM_Music[0].audioMixer.SetFloat("MM_Music_Volume", (percentMusic * 80f - 80f));
        }

        switch (fsm)
        {
            // The first snapshot fades at double speed, in half a second, before the title accepts
            // input.
            case FSM.prepanelTitle:
                if(ri!=null && percFade > 0f)
                {
                    percFade -= Time.deltaTime*2f;
                    if(percFade<=0f)
                    {
                        percFade = 0f;
                        ri.enabled = false;
                        ri = null;
                        fsm = FSM.panelTitle;
                    }
                    else
                    {
                        ri.color = new Color(ri.color.r, ri.color.g, ri.color.b, percFade);
                    }
                }
                break;
            case FSM.panelTitle:

                // Input is ignored until perc reaches 1, which takes 1/0.75, about 1.33 s.
                if (perc < 1f)
                {
                    perc += Time.deltaTime * 0.75f;
                    if (perc >= 1f)
                    {
                        perc = 1f;
                    }
                }
                else
                {
                    if (Input.GetMouseButtonUp(0))
                    {
                        perc = 0f;

                        ImageFade.color = new Color(ImageFade.color.r, ImageFade.color.g, ImageFade.color.b, 0f);
                        
                        // Both sounds are scheduled on the DSP clock, so the music starts at a
                        // fixed offset after the intro whatever the frame rate.
                        AudioMM_Intro.PlayScheduled(AudioSettings.dspTime);
                        AudioMM_Music.PlayScheduled(AudioSettings.dspTime + 4.826f);


                        fsm = FSM.panelTitleOut;
                    }
                }

                break;
            case FSM.panelTitleOut:
                // perc climbs to 0.5 at 0.5 per second, which takes one second; ImageFade's alpha
                // follows it, and perc*2 turns that range into a full 0 to 1 Lerp for the map's
                // zoom from scale 1 to 2 and its pivot shift.
                if (perc < 0.5f)
                {
                    perc += Time.deltaTime * 0.5f;
                    if (perc >= 0.5f)
                    {
                        perc = 0.5f;
                    }

                    ImageFade.color = new Color(ImageFade.color.r, ImageFade.color.g, ImageFade.color.b, perc);

                    Title.transform.Translate(6f * Vector3.up * Time.deltaTime);
                    CloudRight.transform.Translate(3f * -Vector3.up * Time.deltaTime);
                    CloudRight.transform.Translate(3f * Vector3.right * Time.deltaTime);
                    CloudLeft.transform.Translate(3f * -Vector3.up * Time.deltaTime);
                    CloudLeft.transform.Translate(3f * -Vector3.right * Time.deltaTime);
                    

                    ImageMapIslandNite.transform.localScale = Vector3.Lerp(new Vector3(1f, 1f, 1f), new Vector3(2f, 2f, 2f), perc*2);
                    rectTImageMapIslandNite.pivot = Vector2.Lerp(new Vector2(0.5f, 0.15f * ratioPivotY), new Vector2(0.5f, 0.225f * ratioPivotY), perc * 2);
                }
                else
                {
                    // The snapshot is taken before the panels change so the MapIsland state can
                    // cross-fade from the title to the map.
                    captureAndShowImg();

                    panelTitle.SetActive(false);
                    if (simpleTestFirstTime._bFrench == true)
                    {
                        panelMapIsland.SetActive(true);
                    }
                    else
                    {
                        panelMapIslandEN.SetActive(true);
                    }

                    imagePath.SetActive(true);

                    fsm = FSM.MapIsland;
                }


                break;
            case FSM.MapIsland:
                if (ri != null && percFade > 0f)
                {
                    percFade -= Time.deltaTime;
                    if (percFade <= 0f)
                    {
                        percFade = 0f;
                        ri.enabled = false;
                        ri = null;
                    }
                    else
                    {
                        ri.color = new Color(ri.color.r, ri.color.g, ri.color.b, percFade);
                    }
                }
                //if click main engine outside from a lvl, test only
                if (Input.GetKeyUp(KeyCode.Escape) == true)
                {
                    Destroy( GameObject.Find( "simpleTestFirstTime" ) );
                    btLoadLevel(0);
                }
                break;
            case FSM.Bottles:
                if (ri != null && percFade > 0f)
                {
                    percFade -= Time.deltaTime;
                    if (percFade <= 0f)
                    {
                        percFade = 0f;
                        ri.enabled = false;
                        ri = null;
                    }
                    else
                    {
                        ri.color = new Color(ri.color.r, ri.color.g, ri.color.b, percFade);
                    }
                }
                {
                    // The bounds check covers a saved selection outside the array, including a
                    // negative one, and only a bottle that has been found (its button enabled)
                    // pulses, between scale 1 and 1.05.
                    if ((parcheminSelected >= 0) && (parcheminSelected < bts.Length) && (bts[parcheminSelected].enabled))
                    {
                        selectSize += Time.deltaTime * selectDir * 0.5f;
                        if (selectSize > 1f)
                        {
                            selectSize = 1f;
                            selectDir *= -1f;
                        }
                        else if (selectSize < 0f)
                        {
                            selectSize = 0f;
                            selectDir *= -1f;
                        }

                        bts[parcheminSelected].transform.localScale = new Vector3(1f + 0.05f*selectSize, 1f + 0.05f * selectSize, 1f);
                    }
                }
                break;
            case FSM.Options:
                if (ri != null && percFade > 0f)
                {
                    percFade -= Time.deltaTime;
                    if (percFade <= 0f)
                    {
                        percFade = 0f;
                        ri.enabled = false;
                        ri = null;
                    }
                    else
                    {
                        ri.color = new Color(ri.color.r, ri.color.g, ri.color.b, percFade);
                    }
                }
                break;
            case FSM.Parchemin:
                if (ri != null && percFade > 0f)
                {
                    percFade -= Time.deltaTime;
                    if (percFade <= 0f)
                    {
                        percFade = 0f;
                        ri.enabled = false;
                        ri = null;
                    }
                    else
                    {
                        ri.color = new Color(ri.color.r, ri.color.g, ri.color.b, percFade);
                    }
                }

                if( bSkipAllowed == true )
                {
                    if (Input.GetMouseButtonUp(0))
                    {
                        bSkip = true;
                    }
                }
                else
                {
                    // Waiting for a frame with no mouse release keeps the opening click from
                    // counting as a skip.
                    if( !Input.GetMouseButtonUp(0) )
                    {
                        bSkipAllowed = true;
                    }
                }
                break;
            case FSM.Loading:
                if (ri != null && percFade > 0f)
                {
                    percFade -= Time.deltaTime;
                    if (percFade <= 0f)
                    {
                        percFade = 0f;
                        ri.enabled = false;
                        ri = null;

                        // Once the fade ends, both in-game groups stay at -80 dB.
                        myAMG_MM_FX[0].audioMixer.SetFloat("IG_FXTOT_Volume", -80f);
                        myAMG_MM_Music[0].audioMixer.SetFloat("IG_Music_Volume", -80f);
                        print("OK just ended fade music???");
                    }
                    else
                    {
                        ri.color = new Color(ri.color.r, ri.color.g, ri.color.b, percFade);
                        // While fading, the in-game groups follow percFade, so 0.25 gives -60 dB;
                        // the break delays the load step until the fade is over.
                        myAMG_MM_FX[0].audioMixer.SetFloat("IG_FXTOT_Volume", (percFade * 80f - 80f));
                        myAMG_MM_Music[0].audioMixer.SetFloat("IG_Music_Volume", (percFade * 80f - 80f));
                        break;
                    }
                }
                
                {
                    if (bAsyncLaunched == false)
                    {
                        percentAlpha += Time.deltaTime * 2f;
                    }
                    if (percentAlpha > 1f)
                    {
                        percentAlpha = 1f;

                        bAsyncLaunched = true;
                        // Menu level 0 loads build index 0, and any other level n loads build
                        // index n+4, so level 3 loads index 7.
                        if (numLevelNext == 0)
                        {
                            StartCoroutine(loadLevelWithBar(0));
                        }
                        else
                        {
                            StartCoroutine(loadLevelWithBar(numLevelNext + 4));
                        }
                    }
                }
                break;
            default:
                break;
        }

    }

    /// <summary>
    /// Renders the main camera once into a temporary render texture, copies it into a new RGB24
    /// texture, and shows that on RawImageForFade at alpha 1, with percFade reset so the current
    /// state's fade starts over. targetTexture must be set before Render, and RenderTexture.active
    /// before ReadPixels, which reads from the active target. Both are then set back to null so the
    /// camera draws to the screen again, and every caller runs this before changing panels so the
    /// snapshot shows the old screen.
    /// </summary>
    public void captureAndShowImg()
    {
        rt = new RenderTexture(Screen.width, Screen.height, 24);
        rt.Create();
        Camera.main.targetTexture = rt;
        Camera.main.Render();
        Destroy(image);
        image = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);

        RenderTexture.active = rt;
        image.ReadPixels(new Rect(0,0, Screen.width, Screen.height), 0, 0);
        image.Apply();

        ri = RawImageForFade.GetComponent<RawImage>();
        ri.enabled = true;
        ri.texture = image;
        ri.color = new Color(ri.color.r, ri.color.g, ri.color.b, 1f);

        Camera.main.targetTexture = null;

        RenderTexture.active = null;
        Destroy(rt);

        percFade = 1f;
    }

    /// <summary>
    /// Records the target level, shows the loading panel for the current language, and zeroes three
    /// static counters on other classes before the next scene starts. The launch sound is played
    /// for every level except 0, and the menu volume targets are set to 0 so Update eases them down
    /// during loading.
    /// </summary>
    public void btLoadLevel(int lvl)
    {
        captureAndShowImg();
        
        bAsyncLaunched = false;

        numLevelNext = lvl;

        panelMapIsland.SetActive( false );
        panelMapIslandEN.SetActive(false);
        imagePath.SetActive(false);
        panelOptions.SetActive( false );
        panelOptionsEN.SetActive(false);
        panelBottles.SetActive( false );
        panelParchemin.SetActive( false );
        if (simpleTestFirstTime._bFrench == true)
        {
            panelLoading.SetActive(true);
        }
        else
        {
            panelLoadingEN.SetActive(true);
        }
        
        NavmeshToPlatformerPoussin._nbPoussinsAtStart = NavmeshToPlatformerPoussin._nbPoussinsRef = JackBarauController._nbPoussins = 0;

        if( lvl != 0 )
        {
            AudioMM_LevelLaunch.PlayScheduled( AudioSettings.dspTime );
        }

        percentFXWanted = percentMusicWanted = 0f;

        fsm = FSM.Loading;
    }

    /// <summary>
    /// Copies the load progress into the bar each frame until the operation reports isDone; loading
    /// a scene in single mode replaces this scene, which ends the coroutine along with this object.
    /// </summary>
    IEnumerator loadLevelWithBar(int level)
    {
        async = SceneManager.LoadSceneAsync(level);
        while (!async.isDone)
        {
            loadingBar.value = async.progress;
            yield return null;
        }
    }

    /// <summary>
    /// Opens the options panel for the current language over a snapshot of the map.
    /// </summary>
    public void btTools()
    {
        captureAndShowImg();
        
        panelMapIsland.SetActive( false );
        panelMapIslandEN.SetActive(false);
        imagePath.SetActive(false);
        if (simpleTestFirstTime._bFrench == true)
        {
            panelOptions.SetActive(true);
        }
        else
        {
            panelOptionsEN.SetActive(true);
        }
        
        panelBottles.SetActive( false );
        panelParchemin.SetActive( false );
        panelLoading.SetActive( false );
        panelLoadingEN.SetActive(false);

        AudioMM_BtClick.PlayScheduled( AudioSettings.dspTime );

        fsm = FSM.Options;
    }

    /// <summary>
    /// Returns from options to the map for the current language.
    /// </summary>
    public void btRetourOptions()
    {
        captureAndShowImg();

        if (simpleTestFirstTime._bFrench == true)
        {
            panelMapIsland.SetActive(true);
        }
        else
        {
            panelMapIslandEN.SetActive(true);
        }
        imagePath.SetActive(true);
        panelOptions.SetActive(false);
        panelOptionsEN.SetActive(false);
        panelBottles.SetActive(false);
        panelParchemin.SetActive(false);
        panelLoading.SetActive(false);
        panelLoadingEN.SetActive(false);

        AudioMM_BtClickOff.PlayScheduled( AudioSettings.dspTime );

        fsm = FSM.MapIsland;
    }

    public void btParchemin( int whichone )
    {
        captureAndShowImg();
        
        panelMapIsland.SetActive( false );
        panelMapIslandEN.SetActive(false);
        imagePath.SetActive( false );
        panelOptions.SetActive( false );
        panelOptionsEN.SetActive(false);
        panelBottles.SetActive( false );
        panelParchemin.SetActive( true );
        
        panelParcheminSceau.SetActive( false );
        panelParcheminSign.SetActive( false );
        panelLoading.SetActive( false );
        panelLoadingEN.SetActive(false);

        // This label is overwritten right below by the language-specific text.
        textNumParcheminActual.text = "Lettre N°" + (whichone+1);
        if (simpleTestFirstTime._bFrench == true)
        {
            message = allTextsParchemin[whichone];
            textNumParcheminActual.text = "Lettre N°" + (whichone + 1);
        }
        else
        {
            message = allTextsParcheminEN[whichone];
            textNumParcheminActual.text = "Letter N°" + (whichone + 1);
        }
        message = message.Replace("NEWLINE", "\n");

        bSkipAllowed = false;
        // Stopping by name only affects coroutines started by name, which is how TypeText is
        // started, so reopening a letter restarts its typing.
        StopCoroutine( "TypeText" );
        StartCoroutine( "TypeText", textParcheminActual );

        AudioMM_BtParcheminOpen.PlayScheduled( AudioSettings.dspTime );

        fsm = FSM.Parchemin;
    }

    /// <summary>
    /// Clears the text, waits 1 s, then appends one character per step; for example, 40 characters
    /// with 8 spaces take 1 + 32*0.075 + 8*0.025 = 3.6 s. Once bSkip is set, the waits stop and the
    /// rest appears in the same frame. After typing, the signature and then the seal appear with
    /// their sounds, and each step first checks that the state is still Parchemin, so leaving the
    /// letter stops the sequence.
    /// </summary>
    public IEnumerator TypeText( Text txt)
    {
        txt.text = string.Empty;
        bSkip = false;
        yield return new WaitForSeconds( 1 );

        foreach ( char letter in message.ToCharArray())
        {
            txt.text += letter;
            if (bSkip == false)
            {
                if (letter != ' ')
                {
                    yield return new WaitForSeconds(letterPause);
                }
                else
                {
                    yield return new WaitForSeconds(0.025f);
                }
            }
        }

        if (fsm == FSM.Parchemin)
        {
            yield return new WaitForSeconds(0.25f);
        }
        if( fsm == FSM.Parchemin )
        {
            AudioMM_Sign.PlayScheduled(AudioSettings.dspTime);
        }
        if (fsm == FSM.Parchemin)
        {
            panelParcheminSign.SetActive(true);
        }
        if (fsm == FSM.Parchemin)
        {
            yield return new WaitForSeconds(0.45f);
        }
        if (fsm == FSM.Parchemin)
        {
            AudioMM_Stamp.PlayScheduled(AudioSettings.dspTime);
        }
        if (fsm == FSM.Parchemin)
        {
            panelParcheminSceau.SetActive(true);
        }
    }

    /// <summary>
    /// Mode 0 clears every bottle flag, mode 1 sets them all, and any other mode gives each index
    /// from 0 to images.Length-2 a random 0 or 1 (the integer maximum is excluded). PARCHEMIN11 is
    /// written separately in each mode, the selection goes back to 0, and the scene reloads.
    /// </summary>
    public void cheatBottle(int whichcheat)
    {
        if (whichcheat == 0)
        {
            for (int i = 0; i != images.Length - 1; i++)
            {
                PlayerPrefs.SetInt("PARCHEMIN" + i, 0);
            }
            PlayerPrefs.SetInt("PARCHEMIN11", 0);
            PlayerPrefs.SetInt("PARCHEMINSELECTED", 0);
        }
        else if (whichcheat == 1)
        {
            for (int i = 0; i != images.Length - 1; i++)
            {
                PlayerPrefs.SetInt("PARCHEMIN" + i, 1);
            }
            PlayerPrefs.SetInt("PARCHEMIN11", 1);
            PlayerPrefs.SetInt("PARCHEMINSELECTED", 0);
        }
        else
        {
            for (int i = 0; i != images.Length - 1; i++)
            {
                PlayerPrefs.SetInt("PARCHEMIN" + i, Random.Range(0, 2));
            }
            PlayerPrefs.SetInt("PARCHEMIN11", 0);
            PlayerPrefs.SetInt("PARCHEMINSELECTED", 0);
        }
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void btBottles()
    {
        captureAndShowImg();
        
        panelMapIsland.SetActive( false );
        panelMapIslandEN.SetActive(false);
        imagePath.SetActive( false );
        panelOptions.SetActive( false );
        panelOptionsEN.SetActive(false);
        panelBottles.SetActive( true );
        panelParchemin.SetActive( false );
        panelLoading.SetActive( false );
        panelLoadingEN.SetActive(false);

        // For a found bottle, the placeholder image is hidden and its button enabled; otherwise
        // the placeholder shows and the button is disabled.
        for ( int i = 0; i != images.Length; i++ )
        {
            if ( PlayerPrefs.GetInt( "PARCHEMIN" + i) == 1 )
            {
                images[ i ].enabled = false;
                bts[ i ].enabled = true;
            }
            else
            {
                images[ i ].enabled = true;
                bts[ i ].enabled = false;
            }
        }
        parcheminSelected = PlayerPrefs.GetInt( "PARCHEMINSELECTED" );
        // The saved selection is only clamped from above; a negative value is left to the bounds
        // check in Update.
        if( parcheminSelected > ( images.Length - 1 ) )
        {
            parcheminSelected = ( images.Length - 1 );
        }

        AudioMM_BtClick.PlayScheduled( AudioSettings.dspTime );

        fsm = FSM.Bottles;
    }

    public void btRetourBottles()
    {
        captureAndShowImg();

        if (simpleTestFirstTime._bFrench == true)
        {
            panelMapIsland.SetActive(true);
        }
        else
        {
            panelMapIslandEN.SetActive(true);
        }
        imagePath.SetActive(true);
        panelOptions.SetActive(false);
        panelOptionsEN.SetActive(false);
        panelBottles.SetActive(false);
        panelParchemin.SetActive(false);
        panelLoading.SetActive(false);
        panelLoadingEN.SetActive(false);

        AudioMM_BtClickOff.PlayScheduled( AudioSettings.dspTime );

        fsm = FSM.MapIsland;
    }

    /// <summary>
    /// bSkip is set first so a running TypeText stops waiting, and the state change to Bottles
    /// makes its Parchemin checks fail, so neither the signature nor the seal appears afterwards.
    /// </summary>
    public void btRetourParchemin()
    {
        bSkip = true;

        captureAndShowImg();

        panelMapIsland.SetActive(false);
        panelMapIslandEN.SetActive(false);
        imagePath.SetActive(false);
        panelOptions.SetActive(false);
        panelOptionsEN.SetActive(false);
        panelBottles.SetActive(true);
        panelParchemin.SetActive(false);
        panelLoading.SetActive(false);
        panelLoadingEN.SetActive(false);

        AudioMM_BtClickOff.PlayScheduled( AudioSettings.dspTime );
        if (AudioMM_Sign.isPlaying == true)
        {
            AudioMM_Sign.Stop();
        }
        if (AudioMM_Stamp.isPlaying == true)
        {
            AudioMM_Stamp.Stop();
        }

        fsm = FSM.Bottles;
    }

    public void btTestGenerique()
    {
        // Loads build index 17 directly, with no loading panel or fade.
        SceneManager.LoadScene(17);
    }
    /// <summary>
    /// Plays the click sound and opens an external web page in the system browser.
    /// </summary>
    public void btForm()
    {
        AudioMM_BtClick.PlayScheduled( AudioSettings.dspTime );
        Application.OpenURL("https://twitter.com/search?q=%23JackBarau&src=typd");
    }

    /// <summary>
    /// Plays the click sound and opens an external web page in the system browser.
    /// </summary>
    public void btFB()
    {
        AudioMM_BtClick.PlayScheduled(AudioSettings.dspTime);
        Application.OpenURL("https://www.facebook.com/ExampleGamePage/");
    }

    /// <summary>
    /// Turns the on/off flags into volume targets of 1 or 0; Update then eases the current values
    /// toward them.
    /// </summary>
    public void manageMixer()
    {
        if (bSoundIsOn == true)
        {
            percentFXWanted = 1f;
        }
        else
        {
            percentFXWanted = 0f;
        }

        if (bMusicIsOn == true)
        {
            percentMusicWanted = 1f;
        }
        else
        {
            percentMusicWanted = 0f;
        }
    }

    /// <summary>
    /// Saves 0 for on and 1 for off, matching what Start reads; only switching on plays a sound
    /// here.
    /// </summary>
    public void checkSound()
    {
        if (toggleSound.isOn)
        {
            PlayerPrefs.SetInt("TOGGLESOUND", 0);
            bSoundIsOn = true;
            AudioMM_Options_SwitchOn.PlayScheduled(AudioSettings.dspTime);
        }
        else
        {
            PlayerPrefs.SetInt("TOGGLESOUND", 1);
            bSoundIsOn = false;
        }

        print("checkSound");
        manageMixer();
    }

    /// <summary>
    /// Same storage rule as checkSound, but a sound plays for both on and off.
    /// </summary>
    public void checkMusic()
    {
        if (toggleMusic.isOn)
        {
            PlayerPrefs.SetInt("TOGGLEMUSIC", 0);
            bMusicIsOn = true;
            AudioMM_Options_SwitchOn.PlayScheduled(AudioSettings.dspTime);
        }
        else
        {
            PlayerPrefs.SetInt("TOGGLEMUSIC", 1);
            bMusicIsOn = false;
            AudioMM_Options_SwitchOff.PlayScheduled(AudioSettings.dspTime);
        }

        print("checkMusic");
        manageMixer();
    }
}
