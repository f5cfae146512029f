/*
 * Fades the splash image in at speed and holds it until the left mouse button is pressed, which
 * also shows the loading bar. It then fades the image out and loads scene numNextLeve
 * asynchronously while the bar follows the load progress.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SplashTitle : MonoBehaviour {
  public Image   splash;
  public float   percent;
  public float   dir;
  public float   speed;
  private float   wait;
  public Text loadingText;
  public Slider loadingBar;
  private AsyncOperation async = null;
  public int numNextLeve;

  private bool bNowWait;
  // Use this for initialization
  void Start () {
    percent = 0.0f;
    dir     = 1.0f;
    splash.color = new Color (1, 1, 1, 0.0f);
    wait = 0.0f;

    bNowWait = false;

    loadingBar.gameObject.SetActive(false);
    loadingText.enabled = false;
  }

  public void clickAsync(int level) {
    StartCoroutine(loadLevelWithBar(level));
  }

  IEnumerator loadLevelWithBar(int level) {
    async = SceneManager.LoadSceneAsync(level);
    while(!async.isDone) {
      loadingBar.value = async.progress;
      yield return null;
    }
  }

  // Update is called once per frame
  void Update () {
    if(bNowWait)return;

    if(Input.GetKey(KeyCode.Escape)){
      Application.Quit();
    }

    // wait is set to 1.5 at full opacity but never counts down, so the hold ends only on a click.
    if (wait > 0.0f) {
      if (Input.GetMouseButton(0)) {
        wait = 0.0f;
        loadingBar.gameObject.SetActive(true);
        loadingText.enabled = true;
      }
      return;
    }

    // With speed 0.5 the fade-in takes two seconds.
    percent += Time.deltaTime * speed * dir;
    if (percent > 1.0f) {
      percent = 1.0f; 
      dir *= -1.0f;
      wait = 1.5f;
    }
    else if (percent < 0.0f) {
      percent = 0.0f;
      splash.color = new Color (1, 1, 1, percent);
      // bNowWait stops Update for good, so the load coroutine starts only once.
      bNowWait = true;

      clickAsync(numNextLeve);
    }

    splash.color = new Color (1, 1, 1, percent);
  }
}
