/*
 * Sets up a Spine level marker from saved progress. It loops Idle and optionally snaps to a
 * RectTransform. It picks a skin and hides slots depending on whether the level is locked,
 * current, starred or has its bottle found, and it writes the level number. Cinematic markers
 * (bCine) show the number 0 and always hide the bottle and the star.
 */
using UnityEngine;

public class descripLevel : MonoBehaviour {
  private static string IdleStateTrigger = "TriggerIdle";

  private Spine.Unity.SkeletonAnimation skelAnim;

  public int numLevel;
  public bool bCine;

  public RectTransform rt;
  private Vector3[] corners;

  public Spine.Slot slotBouteille;
  public Spine.Slot slotLanterne;
  public Spine.Slot slotLight;
  public Spine.Slot slotEtoile;

  // Use this for initialization
  void Start () {
    skelAnim = this.gameObject.GetComponent<Spine.Unity.SkeletonAnimation>();
    skelAnim.loop = true;
    skelAnim.AnimationName = "Idle";
    // A slightly different speed per marker keeps their idle loops out of step.
    skelAnim.timeScale = Random.Range(0.95f,1.05f);

    if(rt != null){
      corners = new Vector3[4];
      rt.GetWorldCorners(corners);
      // GetWorldCorners lists bottom-left, top-left, top-right, bottom-right, so averaging corners
      // 0 and 3 places the marker at the middle of the bottom edge while keeping its own z.
      Vector3 c = (corners[0]+corners[0]+corners[3]+corners[3])/4;
      this.gameObject.transform.position = new Vector3(c.x,c.y,this.gameObject.transform.position.z);
    }

    bool bLocked = true;
    bool bOn = false;
    // GetInt returns 0 for a missing key. Levels up to the saved NUMLEVELACTUAL are unlocked, and
    // the level equal to it is current (bOn) and keeps its lantern and light.
    if(PlayerPrefs.GetInt("NUMLEVELACTUAL") >= numLevel){
      if(PlayerPrefs.GetInt("NUMLEVELACTUAL") == numLevel){
        bOn = true;
      }
      bLocked = false;
    }

    if(bCine){
      if(bLocked){
        skelAnim.skeleton.SetSkin("Off");
        slotLanterne = skelAnim.skeleton.FindSlot("lanterne");
        slotLanterne.Attachment = null;
        slotLight = skelAnim.skeleton.FindSlot("Light");
        slotLight.Attachment = null;
      }else{
        skelAnim.skeleton.SetSkin("Encours");
        if(!bOn){
          slotLanterne = skelAnim.skeleton.FindSlot("lanterne");
          slotLanterne.Attachment = null;
          slotLight = skelAnim.skeleton.FindSlot("Light");
          slotLight.Attachment = null;
        }
      }
      slotBouteille = skelAnim.skeleton.FindSlot("Bouteille");
      slotBouteille.Attachment = null;

      slotEtoile = skelAnim.skeleton.FindSlot("E0");
      slotEtoile.Attachment = null;
      

      skelAnim.skeleton.SetAttachment("Numero","0");
    }else{
      // bottleNB skips one index from level 5 and another from level 10: level 7 uses bottle 6,
      // and level 12 uses bottle 10.
      int bottleNB = numLevel;
      if(numLevel>=5){
        bottleNB--;
      }
      if(numLevel>=10){
        bottleNB--;
      }

      if(bLocked){
        skelAnim.skeleton.SetSkin("Off");
        slotLanterne = skelAnim.skeleton.FindSlot("lanterne");
        slotLanterne.Attachment = null;
        slotLight = skelAnim.skeleton.FindSlot("Light");
        slotLight.Attachment = null;
        slotEtoile = skelAnim.skeleton.FindSlot("E0");
        slotEtoile.Attachment = null;

      } else {
        // The highest star key set wins, for example STAR35 for level 5.
        if(PlayerPrefs.GetInt("STAR3"+numLevel) == 1){
          skelAnim.skeleton.SetSkin("3");
        }else if(PlayerPrefs.GetInt("STAR2"+numLevel) == 1){
          skelAnim.skeleton.SetSkin("2");
        }else if(PlayerPrefs.GetInt("STAR1"+numLevel) == 1){
          skelAnim.skeleton.SetSkin("1");
        }else{   
          skelAnim.skeleton.SetSkin("Encours");
        }

        if(!bOn){
          slotLanterne = skelAnim.skeleton.FindSlot("lanterne");
          slotLanterne.Attachment = null;
          slotLight = skelAnim.skeleton.FindSlot("Light");
          slotLight.Attachment = null;
        }
        // Once this level's bottle has been found, its Bouteille attachment is removed.
        if(PlayerPrefs.GetInt("PARCHEMIN"+bottleNB) == 1){
          slotBouteille = skelAnim.skeleton.FindSlot("Bouteille");
          slotBouteille.Attachment = null;
        }
      }

      // Shown numbers start at 1 and are padded to two digits: level 4 shows 05, and level 9 shows
      // 10.
      int numShown = numLevel+1;
      string nstr = numShown.ToString();
      if(numShown<10)nstr = "0"+nstr;
      skelAnim.skeleton.SetAttachment("Numero",nstr);

    }
  }

}
