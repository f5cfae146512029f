using UnityEngine;

public class Anchor : MonoBehaviour {

    public Vector3[] ghost;
    public int id;
    public int idFromPoussin;
    public bool bInit;
    public bool bAvailable;

    void Start () {
        ghost = new Vector3[128];
        id = idFromPoussin = 0;
        bInit = false;
        bAvailable = true;
        // Samples the position every 0.12 s into a ring of 128 slots.
        InvokeRepeating("stackGhost", 0.0f, 0.12f);
	}
	
    // ## PATH FINDING
    void stackGhost()
    {
        // The first samples are always kept; later ones only after a move of at least about 0.32
        // units (squared 0.1).
        if (id < 4 || (this.gameObject.transform.position - ghost[id]).sqrMagnitude >= 0.1f) // (Doc) "sqrMagnitude" plus performant que "magnitude"... mais ne pas comparer à 0 car imprecision
        {
             // The index never steps onto idFromPoussin - 1; that slot is overwritten in place.
             if (id != idFromPoussin - 1)
             {
                 ++id;
                 if (id >= ghost.Length) { id = 0; }
             }
             ghost[id] = this.gameObject.transform.position;

             // Set once id reaches 3.
             if (bInit == false && id >= 3) { bInit = true; } // first fin de boucle  
        }           
    }
}
