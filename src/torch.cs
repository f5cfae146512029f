/*
 * Swings the object's rotation back and forth between the rotations of t1 and t2, which Start
 * captures once.
 */
using UnityEngine;

public class torch : MonoBehaviour {
	public Transform t1;
	public Transform t2;
	public bool bRoundX;
	public float speed;
	public float dir;
	public float percent;
	Quaternion Q1;
	Quaternion Q2;

	// Use this for initialization
	void Start () {
		dir=1f;
		percent = 0f;
		if (speed <= 0f) speed = 1f;
		Q1 = t1.rotation;
		Q2 = t2.rotation;
	}
	
	// Update is called once per frame
	void Update () {
		// percent goes back and forth within 0 to 1: past either end it is clamped and dir flips,
		// so a speed of 1 gives a sweep of about one second each way.
		percent += Time.deltaTime*speed*dir;
		if (percent > 1f)
		{
			percent = 1f;
			dir = -1f;
		}
		else if (percent < 0f)
		{
			percent = 0f;
			dir = 1f;
		}
		gameObject.transform.rotation = Quaternion.Lerp(Q1, Q2, percent);
	}
}
