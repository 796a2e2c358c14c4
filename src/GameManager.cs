using UnityEngine;

// this script is obsolete -- its functionality has been added to a conversation manager
public class GameManager : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
