/*
 * Pauses and resumes by the Escape key or by button calls, freezing Time.timeScale, swapping the
 * pause button for the panel and playing a click sound; the static _bPaused exposes the state to
 * other code.
 */
using UnityEngine;

public class Pause : MonoBehaviour {

	public AudioSource AudioMM_BtClick;
	public AudioSource AudioMM_BtClickOff;

    [SerializeField] public static bool _bPaused;
    [SerializeField] private GameObject pausePanel;
    [SerializeField] private GameObject pauseBt;

    private void Start()
    {
		pauseBt = GameObject.Find("ButtonPause");
		pauseBt.SetActive(false);
		pausePanel.SetActive(false);
        _bPaused = false;
    }

    private void Update()
    {

		// Outside InGame the button stays hidden and Escape is ignored.
		if(EngineJackBarau._fsm != EngineJackBarau.FSM.InGame)
		{
			pauseBt.SetActive(false);
			return;
		}

		// The button reappears only after the first cinematic has ended.
		if(!_bPaused && !pauseBt.activeInHierarchy && engineMM._bFirstCinematicEnded)
        {
			pauseBt.SetActive(true);
		}
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!pausePanel.activeInHierarchy)
            {
                PauseGame();
            }
            else
            {
                ResumeGame();
            }
        }
    }

    public void PauseGame()
    {
        // These guards make repeated Pause or Resume calls no-ops, so the sounds and timeScale
        // changes happen once.
        if (_bPaused)
        {
            return;
        }
        if(pauseBt != null)
            pauseBt.SetActive(false);
        Time.timeScale = 0;
        pausePanel.SetActive(true);
        _bPaused = true;
		AudioMM_BtClick.PlayScheduled(AudioSettings.dspTime);
    }

    public void ResumeGame()
    {
        if (!_bPaused)
        {
            return;
        }
        if(pauseBt != null)
            pauseBt.SetActive(true);
        Time.timeScale = 1;
        pausePanel.SetActive(false);
        _bPaused = false;
		AudioMM_BtClickOff.PlayScheduled(AudioSettings.dspTime);
    }
}
