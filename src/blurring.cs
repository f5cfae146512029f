/*
 * Over five seconds, reduce falls from 1 to 0 and ResoCalc moves from ResoMax (2560x1440) down to
 * ResoMin, a tenth of that; after 2.5 seconds ResoCalc is 1408x792.
 */
using UnityEngine;

public class blurring : MonoBehaviour {


  public Material mat;

  public float reduce;

  public Vector2 ResoMax;
  public Vector2 ResoMin;
  public Vector2 ResoCalc;

  public RenderTexture rt;

  // Use this for initialization
  void Start () {
    mat = this.gameObject.GetComponent<MeshRenderer> ().material;


    reduce = 1.0f;
    ResoMax = new Vector2 (2560.0f, 1440.0f);
    ResoMin = ResoMax * 0.1f;
  }

  // Update is called once per frame
  void Update () {

    reduce -= Time.deltaTime/5.0f;
    reduce = Mathf.Clamp01 (reduce);

    ResoCalc = Vector2.Lerp (ResoMin, ResoMax, reduce);
  }


}
