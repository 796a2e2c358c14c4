using UnityEngine;

/// <summary>
/// The player, walking along a fixed path of waypoints while W or Left Arrow is held.
/// Tells the <see cref="SolsticeGameManager"/> about the triggers it enters and leaves.
/// </summary>
public class PlayerController : MonoBehaviour
{
    public Vector3[] playerPath;        //waypoints, walked from the first to the last
    public float currentt;              //how far along playerPath: 1.5 is halfway between the second and third waypoint
    public float speed = 1;             //waypoints per second
    public bool freezeplayer;

    SolsticeGameManager manager;

    void Start()
    {
        manager = GameObject.Find("GameManager").GetComponent<SolsticeGameManager>();
    }

    void Update()
    {
        if (!freezeplayer && (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.LeftArrow)))
        {
            Move1(true);
        }
    }

    public void StopPlayer()
    {
        freezeplayer = true;
    }

    // back to the start of the path
    public void Initialize()
    {
        currentt = 0;
        Move1(false);
    }

    // step on along the path if move is set, then stand at currentt on it
    public void Move1(bool move)
    {
        if (move)
        {
            currentt += speed * Time.deltaTime;
        }
        int last = playerPath.Length - 1;
        if (currentt > last) currentt = last;
        int i = (int)currentt;
        Vector3 from = playerPath[i];
        Vector3 to = playerPath[i < last ? i + 1 : i];
        transform.position = from + (to - from) * (currentt - i);
    }

    private void OnTriggerEnter(Collider other)
    {
        manager.TriggerHit(other.gameObject.name);
    }

    private void OnTriggerExit(Collider other)
    {
        manager.LeaveTrigger();
    }
}
