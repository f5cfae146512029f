/*
 * Fades a logo in from transparent over timeLogo1 seconds, then shows a loading object and loads
 * scene index 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class fadeWhiteToQuasanoToWhiteToGreen : MonoBehaviour {
    public GameObject quasano;
    public GameObject waitLoading;
    public float laps;
    public float timeLogo1;
    public float timeLogoFadingOut2;
    public float timeLogoFadingOut3;
    public Material matQuasano;
    public Color cb; // color_quasano

    void Start () {
        laps = 0.0f;
        matQuasano = quasano.GetComponent<Renderer>().material;
        cb = matQuasano.color;
        cb.a = 0.0f;
        matQuasano.color = cb;
        waitLoading.SetActive(false);
    }

    void Update () {
        // ## LEVEL & FIRST FADINGOUT
        if (laps > timeLogo1)
        {
            waitLoading.SetActive(true);
            SceneManager.LoadScene(1);   
        }
        else
        {
            cb = matQuasano.color;
            // Alpha is elapsed time divided by timeLogo1: with timeLogo1 = 2, after 0.5 s the
            // alpha is 0.25.
            cb.a = laps / timeLogo1;
            matQuasano.color = cb;      
        }
        // laps grows after the check, so the first frame draws alpha 0.
        laps += Time.deltaTime;
    }
}
