using UnityEngine;
using UnityEngine.SceneManagement;

public class Splash : MonoBehaviour {
  // Use this for initialization
  void Start () {
    // Stores the flag before switching to the scene at build index 3.
    PlayerPrefs.SetInt("FROMSPLASH",1);
    SceneManager.LoadScene(3);
  }
}
