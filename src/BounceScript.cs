/*
*   This script moves a gameObject up and down 
*   repeatedly.
*/
using UnityEngine;

public class BounceScript : MonoBehaviour
{
    // Bouncing needed Variable
    private float amtUp;
    private bool increasing;
    public float amtChange;
    public float changeCap;

    private float x;
    private float y;
    private float z;

    // Start is called before the first frame update
    void Start()
    {
        // if the value is not initilaized
        if (amtChange == 0)
        {
            amtChange = 0.002f;         // default value
        }
        if (changeCap == 0)
        {
            changeCap = 0.02f;         // default value
        }

        amtUp = 0;
        increasing = true;
    }

    // Update is called once per frame
    void Update()
    {
        wiggle();
    }

    // when called, make the object move up and down
    void wiggle() {
        // The movement is per frame, not per second, so bob speed follows the frame rate; with the
        // defaults one full swing up and down is about 20 frames.
        if (amtUp<changeCap && increasing == true) {
            transform.position = new Vector3(transform.position.x, transform.position.y+amtChange, transform.position.z);
            amtUp += amtChange;
        } else if (amtUp>-changeCap && increasing == false) {
            transform.position = new Vector3(transform.position.x, transform.position.y-amtChange, transform.position.z);
            amtUp -= amtChange;
        } else if (amtUp>=changeCap) {
            increasing = false;
            transform.position = new Vector3(transform.position.x, transform.position.y-amtChange, transform.position.z);
            amtUp -= amtChange;
        } else if (amtUp<=-changeCap) {
            increasing = true;
            transform.position = new Vector3(transform.position.x, transform.position.y+amtChange, transform.position.z);
            amtUp += amtChange;
        }
    }
}
