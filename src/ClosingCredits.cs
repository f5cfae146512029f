/*
 * Shows credit panels one after another. Start collects the direct children whose names contain
 * Panel. Update runs a state machine that fades the current panel's texts and images in over one
 * second, then holds for laps[idPanel] seconds, fades out over one second and switches to the next
 * panel. After the last panel's hold it either fades that panel out and calls Start again when
 * bLoop is set, or waits for a left mouse release to load build index 0. exitOptions fades the
 * current panel out without moving on.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ClosingCredits : MonoBehaviour {

    public enum FSM
    {
        fadeIn,
        wait,
        theEnd,
        fadeOut,
        fadeOutLastForLoop,
        fadeOutLastForExitOptions
    }

    /// <summary>
    /// Direct children named with Panel, in hierarchy order; nulled on disable and at theEnd,
    /// rebuilt by Start.
    /// </summary>
    List<GameObject> panels;
    public UnityEngine.UI.Text[] texts;
    public UnityEngine.UI.Image[] images;
    /// <summary>
    /// Hold time in seconds per panel index; panels past its length wait 4 s.
    /// </summary>
    public float[] laps;
    public int idPanel;
    /// <summary>
    /// Shared alpha of the current panel's texts and images, moved by one unit per second during
    /// fades.
    /// </summary>
    float percent;
    float wait;
    public FSM fsm;
    public bool bLoop;

    void Start ()
    {
        // Only panel 0 stays active, with every text and image alpha at 0 and the colour channels
        // kept, so fadeIn can bring it up.
        percent = 0f;
        idPanel = 0;
        panels = new List<GameObject>();
        foreach (Transform _child in transform)
        {
            if (_child.name.Contains("Panel"))
            {
                panels.Add(_child.gameObject);
            }

        }


        if (panels.Count > 0)
        {
            panels[0].SetActive(true);
            texts = panels[0].GetComponentsInChildren<UnityEngine.UI.Text>();
            images = panels[0].GetComponentsInChildren<UnityEngine.UI.Image>();
            for(int i = 0; i != texts.Length;i++)
            {
                texts[i].color = new Color(texts[i].color.r, texts[i].color.g, texts[i].color.b, 0f);
            }
            for (int i = 0; i != images.Length; i++)
            {
                images[i].color = new Color(images[i].color.r,images[i].color.g, images[i].color.b, 0f);
            }
            for (int i = 1; i < panels.Count; i++)
            {
                panels[i].SetActive(false);
            }
        
        }

        fsm = FSM.fadeIn;
      
    }

    void OnEnable()
    {
        // Unity calls OnEnable before Start, so on first activation the setup runs twice; on a
        // later re-enable the sequence restarts from panel 0.
        Start();
    }

    void OnDisable()
    {
        if (panels != null)
        {
            panels.Clear();
            panels = null;
        }
    }
	
	// Update is called once per frame
	void Update () 
    {
        switch (fsm)
        {
            case FSM.fadeIn:
                percent += Time.deltaTime;
                if (percent >= 1f)
                {
                    percent = 1f;
                    // A laps array shorter than the panel list gives the remaining panels a 4 s
                    // hold.
                    if (idPanel < laps.Length)
                    {
                        wait = laps[idPanel];
                        print("waiting: " + wait );
                    }
                    else
                    {
                        wait = 4f;
                        print("waiting 4" );
                    }
                    fsm = FSM.wait;
                    
                }
                else
                {
                    for (int i = 0; i != texts.Length; i++)
                    {
                        texts[i].color = new Color(texts[i].color.r, texts[i].color.g, texts[i].color.b, percent);
                    }
                    for (int i = 0; i != images.Length; i++)
                    {
                        images[i].color = new Color(images[i].color.r, images[i].color.g, images[i].color.b, percent);
                    }
                } 
                break;

            case FSM.wait:
                wait -= Time.deltaTime;
                if (wait <= 0f)
                {
                    // Only a panel with a successor fades out, so idPanel + 1 in fadeOut stays in
                    // range; the last panel stays visible and moves to theEnd.
                    if (idPanel < panels.Count - 1)
                    {
                        percent = 1f;
                        fsm = FSM.fadeOut;
                    }
                    else
                    {
                        fsm = FSM.theEnd;
                    }
                }
                break;

            case FSM.theEnd:
                // The list is released on the first frame of theEnd, while texts and images still
                // hold the last panel's graphics for the looping fade-out.
                if (panels != null)
                {
                    panels.Clear();
                    panels = null;
                }
                if (bLoop)
                {
                    percent = 1f;
                    fsm = FSM.fadeOutLastForLoop;
                }
                else
                {
                    // Without bLoop the state stays here until a left mouse button release.
                    if (Input.GetMouseButtonUp(0))
                    {
                        SceneManager.LoadScene(0);
                    }
                }
                break;
            
            case FSM.fadeOut:
                percent -= Time.deltaTime;
                if (percent <= 0f)
                {
                    percent = 0f;
                    // Panels swap at full transparency, and the new one starts at alpha 0 so it
                    // fades in from nothing.
                    panels[idPanel].SetActive(false);
                    idPanel++;
                    panels[idPanel].SetActive(true);
                    texts = panels[idPanel].GetComponentsInChildren<UnityEngine.UI.Text>();
                    images = panels[idPanel].GetComponentsInChildren<UnityEngine.UI.Image>();
                    for (int i = 0; i != texts.Length; i++)
                    {
                        texts[i].color = new Color(texts[i].color.r, texts[i].color.g, texts[i].color.b, 0f);
                    }
                    for (int i = 0; i != images.Length; i++)
                    {
                        images[i].color = new Color(images[i].color.r,images[i].color.g, images[i].color.b, 0f);
                    }

                    fsm = FSM.fadeIn;

                }


                else
                {
                    for (int i = 0; i != texts.Length; i++)
                    {
                        texts[i].color = new Color(texts[i].color.r, texts[i].color.g, texts[i].color.b, percent);
                    }
                    for (int i = 0; i != images.Length; i++)
                    {
                        images[i].color = new Color(images[i].color.r,images[i].color.g, images[i].color.b, percent);
                    }
                }  
                break;

            case FSM.fadeOutLastForLoop:
                percent -= Time.deltaTime;
                if (percent <= 0f)
                {
                    percent = 0f;
                    // Start rebuilds the list, reactivates only panel 0 and switches the rest off,
                    // which hides the last panel before the loop restarts.
                    Start();
                }
                else
                {
                    for (int i = 0; i != texts.Length; i++)
                    {
                        texts[i].color = new Color(texts[i].color.r, texts[i].color.g, texts[i].color.b, percent);
                    }
                    for (int i = 0; i != images.Length; i++)
                    {
                        images[i].color = new Color(images[i].color.r, images[i].color.g, images[i].color.b, percent);
                    }
                } 
                break;

            case FSM.fadeOutLastForExitOptions:
                percent -= Time.deltaTime;
                // This fade stops at alpha 0 and the state stays here; no panel change or scene
                // load follows.
                if (percent <= 0f)
                {
                    percent = 0f;
                }
                else
                {
                    for (int i = 0; i != texts.Length; i++)
                    {
                        texts[i].color = new Color(texts[i].color.r, texts[i].color.g, texts[i].color.b, percent);
                    }
                    for (int i = 0; i != images.Length; i++)
                    {
                        images[i].color = new Color(images[i].color.r, images[i].color.g, images[i].color.b, percent);
                    }
                } 
                break;
        }

	}

    /// <summary>
    /// Fades whichever panel is current from the present percent; that is 1 during a hold, but
    /// lower if a fade was under way.
    /// </summary>
    public void exitOptions()
    {
        fsm = FSM.fadeOutLastForExitOptions;
    }
}
