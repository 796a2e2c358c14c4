using UnityEngine;

/*
 *  ConversationStarter.cs
 *      class for an object that begins a conversation
 */
public class ConversationStarter : MonoBehaviour {
    public string ConversationName;        //the name of the conversation to start

    private ConversationManager cm;
    private bool started;

    // Start is called before the first frame update
    void Start () {
        // This needs an object named GameManager that has a ConversationManager.
        cm = GameObject.Find("GameManager").GetComponent<ConversationManager>();
    }

    //dialogue conditions
    
    /// <summary>
    /// If the object this script is attached to has a Collider with the "Player" tag, this function is is called. 
    /// <para> If this is the first time colliding with the player, calls <see cref="CallStart"/></para>
    /// </summary>
    /// <param name="other">The collider that has interacted with the object this script is attached to.</param>
    private void OnTriggerEnter(Collider other) {
        // started blocks a second trigger.
        if (other.CompareTag("Player") && !started) {
            CallStart();                    //decide to start the conversation or not
        }
    }

    /// <summary>
    /// First communicates that the conversation needs to start by calling <see cref="ConversationManager.StartConversation(string)"/>,
    /// utilizing the conversation manager found in <see cref="Start"/>, and the <see cref="ConversationStarter.ConversationName"/>
    /// <para>Then, manages the state variable <see cref="started"/> to be true.</para>
    /// </summary>
    private void CallStart(){
        cm.StartConversation(ConversationName); //telling conversation manager to run our assigned conversation
        started = true;                         //mark state variable
    }
}
