/*
 * Runs the story of one scene as a state machine on the inherited integer gamestate, which Start
 * seeds from the scene string and which later advances on key presses, trigger entries and public
 * callbacks. TriggerHit records the spot the player stands in as location and shows a prompt, and
 * Update then reads location and gamestate on E or Return to start a named conversation through
 * cm, freeze the player or swap in the light minigame. Several steps are delayed with Invoke by
 * method name, so renaming LoadSummer, BottleDone, End or StartSummerSceneConvo without changing
 * the string stops that delayed call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Episode2Manager : SolsticeGameManager
{
    /// <summary>
    /// Only "spirit", "summer" and "spiritworld" set a starting gamestate in Start; any other value
    /// keeps the inherited one.
    /// </summary>
    public string scene;
    public GameObject boss;
    /// <summary>
    /// DisplayCelebratoryText reads indexes 0 to 3, so the list needs at least four entries.
    /// </summary>
    public List<GameObject> celebratoryTexts;
    public GameObject lightgame;
    public GameObject particles;
    public GameObject bottle;
    public GameObject endtext;
    public GameObject transition;
    /// <summary>
    /// Set only by End; until then Escape does nothing.
    /// </summary>
    bool end;
    private void Start()
    {
        // cm must be assigned before any StartConversation call, and GetComponent finds the
        // ConversationManager only if it sits on this same GameObject.
        cm = this.gameObject.GetComponent<ConversationManager>();
        if (scene == "spirit")
        {
            // With state 0, the next TriggerHit of any kind starts PreIntro2.
            gamestate = 0;
            PromptText.text = "[W/Left Arrow] move";
            pc.StopPlayer();
            cm.StartConversation("PreIntro");
        }
        else if(scene == "summer")
        {
            // State 4 waits for Return, which starts Introduction and hides every Menu object.
            gamestate = 4;
            pc.StopPlayer(); 
            StartCoroutine(AudioController.FadeIn(looping, 5, 0.5f));
        }
        else if(scene == "spiritworld")
        {
            // State 10 is the only state in which E at Spiritlight opens the light game.
            gamestate = 10;

            pc.StopPlayer();
            cm.StartConversation("Spiritworld"); 

        }

        
    }
    private void Update()
    {

        if(end == true)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Application.Quit();
            }
        }
        if (Input.GetKeyDown(KeyCode.E))
        {
            // State 1 leads to SpiritOfDarkness, which moves to 2; Return then starts SpiritConvo
            // and moves to 3.
            if (gamestate == 1)
            {
                SpiritOfDarkness();
            }
            else if (gamestate == 5)
            {
                
                // The first E at the light shop in state 5 starts LightShop and moves to 6; in
                // state 6 later visits replay LightShop1 without advancing.
                if (location == "light")
                {
                    
                    cm.StartConversation("LightShop");
                    pc.StopPlayer();
                    gamestate++;
                }
            }
            else if (gamestate == 6)
            {
                
                if (location == "light")
                {
              
                    cm.StartConversation("LightShop1");
                    pc.StopPlayer();
                }
                else if (location == "woods")
                {
               
                    // TriggerHit sets "woods" only while gamestate is 6, and this moves it to 7,
                    // so the woods light game opens once.
                    pc.StopPlayer();
                    pc.gameObject.SetActive(false);
                    lightgame.SetActive(true);
                    PromptText.text = "[A/D/Arrow Keys] move bottle";
                    gamestate++;
                }

            }

            // This chain checks no gamestate, so these spots work in every state; "transport"
            // starts its conversation without stopping the player.
            if (location == "Rock")
            {
                cm.StartConversation("RockShop");
                pc.StopPlayer();
                 
            }
            else if (location == "Water")
            {
                cm.StartConversation("WaterShop");
                pc.StopPlayer();
            }
            else if (location == "Altar")
            {
                cm.StartConversation("Altar");
                pc.StopPlayer();
            }
            else if (location == "Cactus")
            {
                cm.StartConversation("Cactus");
                pc.StopPlayer();
            }
            else if(location == "Yuzu")
            {
                cm.StartConversation("Yuzu");
                pc.StopPlayer();
            }
            else if(location == "transport")
            {
                cm.StartConversation("Transport");
            }
            else if (location == "Galaxies")
            {
                cm.StartConversation("LookatGalaxies");
                pc.StopPlayer();
            }
            else if (location == "Buildings")
            {
                cm.StartConversation("LookatBuildings");
                pc.StopPlayer();
            }
            else if(location == "spirit1")
            {
                cm.StartConversation("TalktoSpirit1");
                pc.StopPlayer();
            }

            // Checked after the chain above, which has no Spiritlight branch, so only this block
            // handles that spot.
            if (scene == "spiritworld" && location == "Spiritlight" && gamestate == 10)
            {
                pc.StopPlayer();
                pc.gameObject.SetActive(false);
                lightgame.SetActive(true);
                PromptText.text = "";
                PromptText.gameObject.SetActive(false);
                gamestate++;
            }

        }

        if (Input.GetKeyDown(KeyCode.Return))
        {
            if (gamestate == 2)
            {
                cm.StartConversation("SpiritConvo");
                gamestate++;
            }
            else if (gamestate == 4)
            {
                cm.StartConversation("Introduction");
                foreach (GameObject night in Menu)
                {
                    night.SetActive(false);
                }
                gamestate++;
            }
        }
    }
    
    /// <summary>
    /// Must be run with StartCoroutine; shows each text in turn for 2, 2, 2 and 3 seconds, 9
    /// seconds in all.
    /// </summary>
    public IEnumerator DisplayCelebratoryText()
    {
        celebratoryTexts[0].SetActive(true);
        yield return new WaitForSeconds(2);
        celebratoryTexts[0].SetActive(false);
        celebratoryTexts[1].SetActive(true);
        yield return new WaitForSeconds(2);
        celebratoryTexts[1].SetActive(false);
        celebratoryTexts[2].SetActive(true);
        yield return new WaitForSeconds(2);
        celebratoryTexts[2].SetActive(false);
        celebratoryTexts[3].SetActive(true);
        yield return new WaitForSeconds(3);
        celebratoryTexts[3].SetActive(false);
    }
    void SpiritOfDarkness()
    {
        PromptText.gameObject.SetActive(false);
        pc.gameObject.SetActive(false);
        boss.SetActive(true);
        // The dialogue box is shown by activating the parent of DialogueText.
        cm.DialogueText.gameObject.transform.parent.gameObject.SetActive(true);
        gamestate++;
    }
    public void UnfreezePlayer()
    {
        
        pc.freezeplayer = false;
    }
    /// <summary>
    /// Puts the player back on woodspath at currentt 9.93, unfreezes them and moves them on.
    /// </summary>
    void InWoods()
    {
        MainCam.gameObject.SetActive(true);
        pc.playerPath = woodspath;
        pc.Initialize();
        pc.currentt = 9.93f;
        pc.freezeplayer = false;
        pc.Move1(false);
    }
    public override void TriggerHit(string Trigger)
    {
        // This test stands apart from the chain below, so in state 0 a trigger both starts
        // PreIntro2 and sets its own prompt.
        if (gamestate == 0)
        {
            pc.StopPlayer();
            cm.StartConversation("PreIntro2");
                
        }
        if(Trigger == "Rock")
        {
            
            PromptText.text = "[E] Look at Rock Shop";
            PromptText.gameObject.SetActive(true);
            location = "Rock";
        }
        else if(Trigger == "Light")
        {
            PromptText.text = "[E] Talk to Panelluses";
            PromptText.gameObject.SetActive(true);
            location = "light";
        }
        else if(Trigger == "Woods" && gamestate == 6)
        {
            
            PromptText.text = "[E] Catch some light";
            PromptText.gameObject.SetActive(true);
            location = "woods";
        }
        else if(Trigger == "Water")
        {
            PromptText.text = "[E] Look at Water Shop";
            PromptText.gameObject.SetActive(true);
            location = "Water";
        }
        else if(Trigger == "Altar")
        {
            // Altar, Cactus and Yuzu change the text without activating PromptText, so their
            // prompt shows only if it is already active.
            PromptText.text = "[E] Look at Altar";
            location = "Altar";
        }
        else if(Trigger == "Cactus")
        {
            PromptText.text = "[E] Talk to Cactus";
            location = "Cactus";
        }
        else if(Trigger == "Yuzu")
        {
            PromptText.text = "[E] Talk to Yuzu";
            location = "Yuzu";
        }
        else if(Trigger == "Spiritlight")
        {
            // Once past 10 the Spiritlight spot no longer sets location, so E cannot reopen the
            // light game.
            if (gamestate > 10)
                return;
            else
            {
                PromptText.text = "[E] Catch some light";
                PromptText.gameObject.SetActive(true);
                location = "Spiritlight";
            }
        }
        else if(Trigger == "Buildings")
        {
            PromptText.text = "[E] Look at buildings";
            PromptText.gameObject.SetActive(true);
            location = "Buildings";
        }
        else if(Trigger == "Galaxies")
        {
            PromptText.text = "[E] Look at galaxies";
            PromptText.gameObject.SetActive(true);
            location = "Galaxies";
        }
        else if(Trigger == "Spirit1")
        {
            PromptText.text = "[E] Talk to spirit";
            PromptText.gameObject.SetActive(true);
            location = "spirit1";
        }
        
        
    }
    public void ReturnToTownPrompt()
    {
        
        PromptText.gameObject.SetActive(true);
        PromptText.text = "[E] Return to Town";
        // Advances gamestate by one each call, so calling it twice skips a state.
        gamestate++;
    }

    public override void LeaveTrigger()
    {
        // Clearing location makes E do nothing until the next trigger; the prompt is emptied, not
        // deactivated.
        PromptText.text = ""; location = null;
    }
    public void SpiritConvoEnd()
    {
        // Loads the Summer scene 7 seconds after the conversation ends.
        Invoke("LoadSummer", 7);
    }
    void LoadSummer()
    {
        SceneManager.LoadScene("Summer");
    }
    /// <summary>
    /// Closes the light game and shows the bottle; after 5 seconds summer goes on to BottleDone and
    /// every other scene to End.
    /// </summary>
    public void BottleFull()
    {
        lightgame.SetActive(false);
        pc.gameObject.SetActive(true);
        bottle.SetActive(true);
        if (scene == "summer")
        {
            Invoke("BottleDone", 5);
        }
        else
        {
            Invoke("End", 5);
        }
    }
    public void BottleDone()
    {
        bottle.SetActive(false);
        PromptText.text = "";
        cm.StartConversation("AtClearing");
        pc.StopPlayer();
        particles.SetActive(true);

    }
    public void GotLight()
    {
        transition.SetActive(true);
        // Sets location directly with no trigger, so the next E starts Transport.
        location = "transport";
        PromptText.text = "[E] Where am I?";
        // Opaque white, alpha 1.
        PromptText.color = new Color(1, 1, 1, 1);
    }
    public void LoadDark()
    {
        SceneManager.LoadScene("WorldOfDarkness");
    }
    public void SummerScene()
    {
        // Looping music fades out over 5 seconds while the exterior ambience fades in over 3
        // seconds to volume 1.
        StartCoroutine(AudioController.FadeOut(looping, 5));
        StartCoroutine(AudioController.FadeIn(exteriorAmbient, 3, 1));
        // The conversation starts 0.01 seconds later through Invoke rather than in this call.
        Invoke("StartSummerSceneConvo", 0.01f);
    }
    public void StartSummerSceneConvo()
    {
        cm.StartConversation("SummerScene");
    }
    public void End()
    {
        endtext.SetActive(true);
        // From here on, Escape quits the application.
        end = true;
    }
}
