/*
 * Shows the altar bottle while this camera object is active and hides its renderers when it is
 * deactivated. Once the pour has finished, the visibility that FinishPour left in place is kept.
 */
using UnityEngine;

public class AltarCam : MonoBehaviour
{

    public GameObject altarBottle;
    public Renderer bottleRenderer;

    private void OnEnable()
    {
        altarBottle.SetActive(true);

        // bottleRenderer must sit on the same object as an Altar, otherwise GetComponent returns
        // nothing here.
        if (bottleRenderer.GetComponent<Altar>().finishedPour == false)
        {
            bottleRenderer.enabled = true;
            bottleRenderer.GetComponent<Altar>().liquid.GetComponent<Renderer>().enabled = true;
        }
    }

    void OnDisable()
    {
        if (bottleRenderer.GetComponent<Altar>().finishedPour == false)
        {
            bottleRenderer.enabled = false;
            bottleRenderer.GetComponent<Altar>().liquid.GetComponent<Renderer>().enabled = false;
        }
        
    }
}
