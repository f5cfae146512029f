/*
 * Raises a blur amount on this object's material over time, writes it to the shader's blur
 * property each frame, and shows the current value on screen.
 */
using UnityEngine;

public class BlurControl : MonoBehaviour {

     float value;
     void Start() {
       value = 0.0f;
       transform.GetComponent<Renderer>().material.SetFloat("_blurSizeXY", value);
     }
   
     void Update() {
       // Grows by 0.1 per second, so it reaches the cap of 20 after 200 seconds.
       value+= Time.deltaTime *0.1f;
 
       if(value > 20.0f) {
         value = 20.0f;
       } 
 
       transform.GetComponent<Renderer>().material.SetFloat("_blurSizeXY", value);
     }
 
     void OnGUI() {
       GUI.TextArea(new Rect(10.0f, 10.0f, 200.0f, 50.0f), "Press the 'Up' and 'Down' arrows \nto interact with the blur plane\nCurrent value: " + value);
     }
 }
