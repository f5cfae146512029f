/*
 * Starts a closing cinematic when JackPlatform enters the trigger: it shows Turtle, widens the
 * ConstrainedCamera bounds and sets the shared EngineJackBarau state to InCinematic. From then on
 * Update fades two black bars in and zooms the camera toward orthographic size 5.
 */
using UnityEngine;
using UnityEngine.UI;

public class SafeZone : MonoBehaviour {
  public GameObject Turtle;

  private Image imgblk;
  private Image imgblkup;
  private float lapsImgBlk;

  private float lapsCamZoom;
  private Camera cam;
  private ConstrainedCamera ccam;

  // Use this for initialization
  void Start () {
    Turtle.SetActive(false);
    lapsImgBlk = 0;
    imgblk = GameObject.Find("ImageBlackForCinematic_Down").GetComponent<Image>();
    imgblk.color = new Color(0f, 0f, 0f, lapsImgBlk);
    imgblkup = GameObject.Find("ImageBlackForCinematic_Up").GetComponent<Image>();
    imgblkup.color = new Color(0f, 0f, 0f, lapsImgBlk);

    cam = Camera.main;
    ccam = cam.GetComponent<ConstrainedCamera>();
    lapsCamZoom = 0;
  }
  
  // Update is called once per frame
  void Update () {
    if(EngineJackBarau._fsm != EngineJackBarau.FSM.InGame){
      lapsImgBlk += Time.deltaTime;
      if(lapsImgBlk > 1.0f)lapsImgBlk = 1.0f;
      imgblk.color = new Color(0f, 0f, 0f, lapsImgBlk);
      imgblkup.color = new Color(0f, 0f, 0f, lapsImgBlk);

      // lapsCamZoom climbs by 0.1 per second and serves as the Lerp factor on the current size, so
      // the zoom speeds up and reaches exactly 5 after 10 seconds.
      lapsCamZoom += Time.deltaTime/10;
      if(lapsCamZoom > 1.0f)lapsCamZoom = 1.0f;

      cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, 5.0f, lapsCamZoom); 
    }
  }

  void OnTriggerEnter(Collider coll){
    if(coll.gameObject.name == "JackPlatform"){
      Turtle.SetActive(true);
      ccam.max.x += 10f;
      ccam.min.y -= 10f;

      EngineJackBarau._fsm = EngineJackBarau.FSM.InCinematic;
    }
  }
}
