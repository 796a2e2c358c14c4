/*
 * Extends the conversation manager for the second episode and replaces the end-of-conversation
 * handling. The base UI is hidden, the player is unfrozen, and follow-up actions run according to
 * the finished conversation's name.
 */
using UnityEngine;

using ConversationSystem;
using UnityEngine.SceneManagement;

public class Ep2CM : ConversationManager
{

    public Episode2Manager ep2manager;

    public GameObject video;
    public GameObject bottle;
    public GameObject lightfading;

    public GameObject bpc;

    // Start is called before the first frame update
    void Start()
    {
        // The base class reads manager, for example in StartConversation, so it is pointed at the
        // episode manager here.
        manager = ep2manager;
    }

    /// <summary>
    /// Unlike the base version, this override reads currentConv.name with no null check and never
    /// sets the second prompt text.
    /// </summary>
    protected override void EndConversation() {
        inconvo = false;

        DialogueText.gameObject.transform.parent.gameObject.SetActive(false);
        ClearSprites();

        ep2manager.inConvo = false;

        ep2manager.UnfreezePlayer();
        DialogueText.text = "";

        if (currentConv.name == "PreIntro")
        {
            ep2manager.StartCoroutine(ep2manager.DisplayCelebratoryText());
        } else if (currentConv.name == "PreIntro2")
        {
            ep2manager.ReturnToTownPrompt();
        } else if (currentConv.name == "SpiritConvo")
        {
            //go back to main spirit world
            ep2manager.SpiritConvoEnd();
            bottle.SetActive(true);
        }
        else if (currentConv.name == "Introduction")
        {

            //after intro, time to go to town!
            video.SetActive(false);
            ep2manager.pc.StopPlayer();
            ep2manager.SummerScene();
        } 
        else if (currentConv.name == "AtClearing")
        {
            ep2manager.GotLight();
        } else if (currentConv.name == "Spiritworld")
        {
            bpc.SetActive(false);
            // Delayed because currentConv is set to null at the end of this method; starting the
            // follow-up conversation immediately would have its currentConv cleared right away.
            Invoke("StartConvo2", 0.1f);
            ep2manager.pc.StopPlayer();
        } else if (currentConv.name == "Transport")
        {
            lightfading.GetComponent<Lightfading>().enabled = true;
            // The scene loads five seconds after the light fading component is enabled.
            Invoke("loadDarkness", 5);
        }
     

        currentConv = null;
        manager.PromptText.gameObject.SetActive(true);
    }

    private void StartConvo2()
    {
        StartConversation("Spiritworld2");
    }

    private void loadDarkness()
    {
        SceneManager.LoadScene("WorldOfDarkness");
    }
}
