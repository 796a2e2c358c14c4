/*
 * Animates a tiltable bottle on an altar. Each frame, Update either reads horizontal input to
 * rotate the bottle, or runs an active pour. Tilting past minRot starts a pour once: a liquid
 * column grows, then a liquid plane grows and rises, and FinishPour runs when both targets are
 * met. After the pour, and unless equator is set, the plane shrinks and sinks back to its starting
 * height. The pour state is shared with the game manager's pouring flag and read by AltarCam
 * through finishedPour.
 */
using UnityEngine;
using TMPro;
using ConversationSystem;

public class Altar : MonoBehaviour
{

    /// <summary>
    /// When set, a pour also schedules a screen fade two seconds later.
    /// </summary>
    public bool endAltar;
    /// <summary>
    /// When set, the liquid plane keeps its filled size and height after pouring.
    /// </summary>
    public bool equator;

    /// <summary>
    /// Rotated about its local z axis by player input, within minRot and maxRot.
    /// </summary>
    public Transform bottle;
    public float minRot;
    public float maxRot;
    
    /// <summary>
    /// Liquid column, shown when pouring starts; its y scale grows by pourSpeed per second up to
    /// maxScale.
    /// </summary>
    public Transform liquid;

    bool pouring;
    /// <summary>
    /// Makes the pour one-shot: after the first pour, tilting to minRot no longer triggers it.
    /// </summary>
    bool hasPoured;
    /// <summary>
    /// Set by FinishPour; AltarCam reads it to leave the renderers alone once the pour is complete.
    /// </summary>
    public bool finishedPour;
    public float pourSpeed;
    public float maxScale;
    public float minHeight;

    
    public Transform liquidPlane;
    public float maxHeight;
    public float planeScale;

    /// <summary>
    /// Resting height of the liquid plane, recorded in Start; after a pour the plane sinks only
    /// down to it.
    /// </summary>
    float startHeight;

    public AudioSource altarAudio;

    public ParticleSystem particles;


    public GameObject[] activateWhenPouring;


    SolsticeGameManager gm;
    ConversationManager cm;
    
    // Start is called before the first frame update
    void Start()
    {
        // Must run before any pour, because the sinking step compares against this value.
        startHeight = liquidPlane.localPosition.y;
        GameObject Main = GameObject.Find("GameManager");
        gm = Main.GetComponent<SolsticeGameManager>();
        cm = Main.GetComponent<ConversationManager>();
    }

    // Update is called once per frame
    void Update()
    {
        //Rotation
        if (pouring == false)
        {
            
            float v = Input.GetAxis("Horizontal");
            if (v != 0)
            {
                // Rotation stops at the limits by zeroing the input. Reaching minRot while tilting
                // negatively also starts the pour.
                if (v < 0 && bottle.localEulerAngles.z <= minRot)
                {
                    v = 0;
                    
                    if (hasPoured == false)
                    {
                        PourLiquid();
                    }
                }
                if (v > 0 && bottle.localEulerAngles.z >= maxRot)
                {
                    v = 0;
                }
                bottle.Rotate(0, 0, v);
            }
            // After the pour, the column moves by 2 units per second along its own y axis while
            // above minHeight, then it is hidden.
            if (hasPoured == true && liquid.gameObject.activeSelf == true)
            {
                if (liquid.localPosition.y > minHeight)
                {
                    liquid.Translate(0, Time.deltaTime * 2, 0);
                } else {
                    liquid.gameObject.SetActive(false);
                }
            }
            if (hasPoured == true && equator == false)
            {
                // The plane shrinks by 0.01 per second on all axes, clamped at zero, while it
                // sinks toward startHeight.
                if (liquidPlane.localScale.y >= 0)
                {
                    float x = Mathf.Max(liquidPlane.localScale.y - Time.deltaTime * .01f, 0);
                    liquidPlane.localScale = new Vector3(x, x, x);
                }

                if (liquidPlane.localPosition.y > startHeight)
                {
                    liquidPlane.Translate(0, -Time.deltaTime * .01f, 0);
                }
            }
            

        } else {

            if (liquid.localScale.y <= maxScale)
            {
                Vector3 scale = liquid.localScale;
                scale.y += Time.deltaTime * pourSpeed;
                liquid.localScale = scale;
            } else {
                // Both plane steps move 0.01 per second and each clears doneGrowing, so FinishPour
                // waits for whichever target is reached last.
                bool doneGrowing = true;
                if (liquidPlane.localScale.y <= planeScale)
                {
                    float x = liquidPlane.localScale.y + Time.deltaTime * .01f;
                    liquidPlane.localScale = new Vector3(x, x, x);
                    doneGrowing = false;
                }

                if (liquidPlane.localPosition.y < maxHeight)
                {
                    liquidPlane.Translate(0, Time.deltaTime * .01f, 0);
                    doneGrowing = false;
                }

                if (doneGrowing)
                {
                    FinishPour();
                }
            }
        }
    }

    void PourLiquid()
    {
        gm.pouring = true;

        gm.PromptText.text = "";
        gm.PromptText2.text = "";
        pouring = true;
        hasPoured = true;
        liquid.gameObject.SetActive(true);
        altarAudio.Play();
        particles.gameObject.SetActive(true);
        

        if (endAltar)
        {
            // FadeScreen is called by name through Invoke, so renaming that method breaks this
            // call.
            Invoke("FadeScreen", 2);
        }
    }

    void FadeScreen()
    {
        StartCoroutine(AudioController.FadeImage(gm.fadeout, 1));
    }

    void FinishPour()
    {
        gm.pouring = false;
        pouring = false;
        particles.Stop();
        // Hides this altar's own renderer. AltarCam's toggling skips it once finishedPour is true.
        gameObject.GetComponent<Renderer>().enabled = false;
        finishedPour = true;
        // The conversation "Altar1" starts only while the manager's gamestate is below 2.
        if (gm.gamestate < 2)
        {
            cm.StartConversation("Altar1");
        }
    }


}
