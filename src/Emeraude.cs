using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Emeraude : MonoBehaviour
{

public Camera cam;
public ConstrainedCamera ccam;
    // Start is called before the first frame update
    void Start()
    {
        cam = Camera.main;
       ccam = cam.GetComponent<ConstrainedCamera>();
    }

    // Update is called once per frame
    void Update()
    {
        // Moves only while the main camera follows this object.
        if (ccam.target != gameObject.transform) return;
        // One unit per second, whatever the frame rate.
        gameObject.transform.Translate(Time.deltaTime * 1f * Vector3.right);
    }
}
