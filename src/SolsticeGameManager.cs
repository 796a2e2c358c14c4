using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// The common game manager, on the object named GameManager beside the <see cref="ConversationManager"/>.
/// Holds the game's state and the scene's objects that the conversations and the <see cref="Altar"/> act on.
/// Episode 2 extends it as <see cref="Episode2Manager"/>.
/// </summary>
public class SolsticeGameManager : MonoBehaviour
{
    public TMP_Text PromptText;
    public TMP_Text PromptText2;
    public Image fadeout;

    public int gamestate;
    public bool pouring;
    public bool inConvo;
    public string location;             //name of the trigger the player stands in, if any

    public PlayerController pc;
    public ConversationManager cm;

    public AudioSource looping;
    public AudioSource exteriorAmbient;

    public GameObject[] Menu;
    public Camera MainCam;
    public Vector3[] woodspath;

    public GameObject cactus;
    public GameObject panelluses;
    public GameObject yuzu;
    public GameObject hollyla;

    // hide the title menu and let the player move
    public void LeaveMenu()
    {
        foreach (GameObject m in Menu)
        {
            m.SetActive(false);
        }
        pc.freezeplayer = false;
    }

    // put the player on the path through the woods
    public void EnterWoods()
    {
        MainCam.gameObject.SetActive(true);
        pc.playerPath = woodspath;
        pc.Initialize();
    }

    public void WalkinWoods()
    {
        pc.freezeplayer = false;
    }

    public virtual void TriggerHit(string Trigger)
    {
        location = Trigger;
    }

    public virtual void LeaveTrigger()
    {
        location = null;
    }
}
