/*
 * Shows the French or English object depending on a shared language flag, and hides the other at
 * start.
 */
using UnityEngine;

public class generic : MonoBehaviour 
{
    public GameObject FR;
    public GameObject EN;

    void Start ()
    {
        if (simpleTestFirstTime._bFrench)
        {
            FR.SetActive(true);
            EN.SetActive(false);
        }
        else
        {
            FR.SetActive(false);
            EN.SetActive(true);
        }
    }
}
