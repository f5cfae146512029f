/*
 * Shows a smoothed frames-per-second figure at the top left of the screen while the game is not
 * paused.
 */
using UnityEngine;

public class FPSDisplay : MonoBehaviour
{
	
	float deltaTime = 0.0f;
	int fsize;
	int labelHeight;
	
	void Start(){
		//size of FPS display
		fsize = Screen.height*2/50;
		labelHeight = Screen.height*2/100;
	}
	
	void Update(){
		//FPS Display
		deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
	}
	
	void  OnGUI  ()  {		
		if(Pause._bPaused==false){
		GUIStyle style = new GUIStyle();
		Rect rect = new Rect(0, 0, Screen.width, labelHeight);
		style.alignment = TextAnchor.UpperLeft;
		style.fontSize = fsize ;
		style.normal.textColor = Color.white;
		float fps = 1.0f / deltaTime;
		GUI.Label(rect, fps.ToString("0.00") , style);
		}		
	}
}
