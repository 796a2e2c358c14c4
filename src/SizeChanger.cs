/*
 * Pulses an object's x and z scale between bottomScale and topScale by a fixed amount each frame,
 * so the speed depends on frame rate.
 */
using UnityEngine;

public class SizeChanger : MonoBehaviour
{
    public float bottomScale;
    public float topScale;
    private bool increasing;
    public float speed;
    // Start is called before the first frame update
    void Start()
    {
        if (speed == 0){
            speed = .0015f;
        }
        // Picks a random starting direction, so objects sharing these settings do not all pulse in
        // step.
        if (Random.Range(0f, 1f) > .5f)
        {
            increasing = true;
        } else {
            increasing = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Checks the bounds before stepping, so the scale can pass a bound by up to one speed
        // step. For example, from 1 to a top of 1.03 at 0.0015 per frame takes 20 frames.
        if (gameObject.transform.localScale.x >= topScale)
        {
            increasing = false;
            
        } else if (gameObject.transform.localScale.x <= bottomScale)
        {
            increasing = true;
        }

        if (increasing)
        {
            gameObject.transform.localScale += new Vector3(speed, 0, speed);
        } else {
            gameObject.transform.localScale -= new Vector3(speed, 0, speed);
        }
    }
}
