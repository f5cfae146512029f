/*
 * Keeps its object across scene loads, sets bFirstTime on Awake, and records in a static flag
 * whether the system language is French.
 */
using UnityEngine;

public class simpleTestFirstTime : MonoBehaviour {
	public bool bFirstTime;
	public static bool _bFrench;

	void Awake()
	{
		DontDestroyOnLoad (transform.gameObject);
		bFirstTime = true;
		if (Application.systemLanguage == SystemLanguage.French)
			_bFrench = true;
		else
			_bFrench = false;
	}
}
