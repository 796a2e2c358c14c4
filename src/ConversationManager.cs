/* Main conversation controller for Episode 1
 * 
 * Loads conversation files from the Conversation folder, parses them and passes them to its ConversationDecoder
 * Starts, progresses and ends conversations when triggered from within the gameworld, and switches between branches based on player choices.
*/


using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using ConversationSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using StarterAssets;
using TMPro;

/// <summary>
/// The main conversation controller class for Episode 1. Responsible for loading the conversation data from .txt files,
/// parsing the conversations via <see cref="ConversationDecoder"/>, beginning, progressing, and ending conversations,
/// and switching between branches based on player choices. The core, essential mechanic of Episode 1.
/// Used by <see cref="ConversationStarter"/> to discover text assets and begin conversations.
/// </summary>
public class ConversationManager : MonoBehaviour {
    /// <summary>
    /// Created in Awake but never filled in the code here.
    /// </summary>
    Dictionary<string, Sprite[]> speakerDictionary;            //store associations between speaker names and arrays of corresponding sprites showing their facial expressions

    Dictionary<string, Conversation> convoDictionary;

    [SerializeField] private float delay = 0.01f;

    public Sprite[] charNames;
    public TMP_Text DialogueText;


    private AudioSource A1;                         //audio source for conversation sounds
    private AudioSource A2;                         //potentially multiple audio sources so we can play sounds during TypewriteText?

    protected Conversation currentConv;          //the conversation that is currently happening - NB: individual Conversations con have multiple Paths, all of which appear in the same .txt file
    protected Segment currentSeg;                //currently full segment of speech, could be of type dialogue or fork

    /// <summary>
    /// Static, so the flag is shared by every ConversationManager, including Ep2CM.
    /// </summary>
    private static bool keyPressed;
    private bool waitingForChoice;                  //is the conversation waiting for a player's fork-in-the-road choice?
    private bool chooseA;                           //has the player chosen dialogue choice A in a fork
    private bool chooseB;                           //has the player chosen dialogue choice B in a fork

    public AudioSource myaudio;
    public AudioClip[] speechAudio;

    public TextAsset FullScript;                    //the visual representation of the story for this game

    
    public SolsticeGameManager manager;             //reference to common manager object

    /* State variables */
    public bool inconvo;//inside a conversation right now?
    public bool typing;//in a word by word animation right now?

    #region Loading CSV info, conversation state control, setup & initialization

    private void OnEnable() {
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }
    private void OnDisable() {
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }
    void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode) {
    }

    private void Awake() {
        keyPressed = false;

        convoDictionary = new Dictionary<string, Conversation>();

        // This must come after convoDictionary is created, because parsing fills it.
        ProcessTextFile(FullScript);

        speakerDictionary = new Dictionary<string, Sprite[]>();
        A1 = gameObject.AddComponent<AudioSource>();
        A2 = gameObject.AddComponent<AudioSource>();
    }
    // Update is called once per frame
    void Update () {
        // Space or Return only advances while a conversation is running.
        if (Input.GetKeyDown("space") || Input.GetKeyDown("return")) {
            if (inconvo) {
                keyPressed = true;
            }
        }
        // If a and b are pressed in the same frame, both flags get set, and ProcessFork takes A
        // because it checks A first.
        if (waitingForChoice) {
            if (Input.GetKeyDown("a")) {
                chooseA = true;
                waitingForChoice = false;
            }
            if (Input.GetKeyDown("b")) {
                chooseB = true;
                waitingForChoice = false;
            }
        }
    }

    /// <summary>
    /// The main method for processing the script files (<see cref="TextAsset"/>), given a reference to the file.
    /// Called once at the start of each application run.
    /// Delegates the conversion of .txt files into <see cref="Conversation"/> objects to a <see cref="ConversationDecoder"/> object.
    /// Specifically designed to split a long file containing more than one conversation into its respective conversations,
    /// by paying attention to the conversation delimiter. Puts the conversations in <see cref="convoDictionary"/> using the conversation title as the key.
    /// </summary>
    public void ProcessTextFile(TextAsset script) {
        // '~' separates conversations in the script. Every piece becomes a Conversation, so a
        // trailing '~' yields an empty piece, and two conversations with the same name throw on
        // Add.
        string[] lines = script.ToString().Split('~');
        foreach (string s in lines) {
            Conversation c = new Conversation(s);
            convoDictionary.Add(c.name, c);
        }
    }

    /// <summary>
    /// The main method for starting a conversation.
    /// Called by a <see cref="ConversationStarter"/> object placed in the game world, using the ConversationName as the key into the convoDictionary.
    /// <param name="ConversationName">The name of the conversation to start, taken from the ConversationStarter object placed in the game world in the Unity Editor.</param>
    /// </summary>
    public void StartConversation(string ConversationName) {
        // Throws KeyNotFoundException for an unknown name. The segment shown first is always index
        // 0, whatever its number.
        manager.PromptText.gameObject.SetActive(false);

        currentConv = convoDictionary[ConversationName];
        currentSeg = currentConv.segments[0];

        DialogueText.gameObject.transform.parent.gameObject.SetActive(true);
        ClearSprites();
        ExecuteSegment();

        // inconvo is set only after ExecuteSegment has started its coroutine, and that coroutine's
        // first iteration runs in this call.
        inconvo = true;
    }

    #endregion




    // Actual method for displaying a segment of dialogue, dispatch to branch or fork processing coroutine

    /// <summary>
    /// The method used to deal with a single <see cref="Segment"/>, whether of type dialogue (<see cref="Segment.typeVar.line"/>) or fork (<see cref="Segment.typeVar.fork"/>).
    /// For <see cref="Segment.typeVar.line"/> Segments, calls <see cref="ProcessBranch"/> with the current Segment's dialogue.
    /// For <see cref="Segment.typeVar.fork"/> Segments, calls <see cref="ProcessFork"/> with the current Segment's choices.
    /// </summary>
    private void ExecuteSegment() {

        if (currentSeg.type == Segment.typeVar.line) {
            StartCoroutine(ProcessBranch(currentSeg.dialogue));
        } else if (currentSeg.type == Segment.typeVar.fork) {
            StartCoroutine(ProcessFork(currentSeg.choices));
        }
    }

    /// <summary>
    /// The method that <see cref="ExecuteSegment"/> calls when the current Segment is of type dialogue (<see cref="Segment.typeVar.line"/>), passed in the Segment's dialogue (its list of <see cref="SpeechLine"/> objects).
    /// Starts a <see cref="Coroutine"/>, containing a standard Conversation loop:
    /// <list type="number">
    /// <item><description>wait for the player to press a key</description></item>
    /// <item><description>exit the coroutine if we're out of dialogue to display (<see cref="ExecuteNext"/>)</description></item>
    /// <item><description>display a line of dialogue (<see cref="DisplayLine"/>)</description></item>
    /// <item><description>advance the dialogue line cursor forward one position</description></item>
    /// </list>
    /// </summary>
    /// <param name="dialogue">The Segment's dialogue (its list of <see cref="SpeechLine"/> objects).</param>
    public IEnumerator ProcessBranch(List<SpeechLine> dialogue) {
        int i = 0;
        // Starting with keyPressed true shows the first line right away, without waiting for the
        // player.
        keyPressed = true;

        while (true) {
            if (keyPressed) {
                // typing is set only by TypewriterText, which nothing here starts, so this branch
                // only matters if another caller runs it.
                if (typing) {
                    typing = false;
                    keyPressed = false;         // don't let this keypress carry over to the next line
                    yield return null;
                }
                else {
                    if (i < dialogue.Count) {
                        DisplayLine(dialogue[i]);
                        ++i;
                        keyPressed = false;
                    }
                    else {
                        // Reaching here needs one more keypress after the last line, so the last
                        // line stays on screen until the player moves on.
                        ExecuteNext();
                        yield break;
                    }
                }
            }
            yield return null;
        }
    }

    /// <summary>
    /// Responsible for manipulating the Unity <see cref="GameObject"/>s that render the next piece of dialogue for the player: 
    /// <list type="bullet">
    /// <item><description>set text of elements of UI</description></item>
    /// <item><description>set correct sprite for displayed character and mirror</description></item>
    /// <item><description>call an audio player component for some number & type of sounds</description></item>
    /// </list>
    /// </summary>
    public void DisplayLine(SpeechLine sl) {
        
        UnityEngine.Color toWhite = new Color(1.0f, 1.0f, 1.0f, 1.0f);

        
        // Always 0, so any voice clip plays on A1.
        int speaker = 0;    //previously the foreach loop to find out which speaker

        // Episode 2 forces the text colour to opaque white.
        if (manager is Episode2Manager)
        {
            DialogueText.color = toWhite;
            DialogueText.text = sl.text;
        } else
        {
            DialogueText.text = sl.text;
        }
        



        // A random blip from speechAudio plays for every line, so it must have at least one clip.
        int x = UnityEngine.Random.Range(0, speechAudio.Length);
        myaudio.clip = speechAudio[x];
        myaudio.Play();
        if (sl.audiofilename != null) {
            if (speaker == 2) {
                A2.clip = UnityEngine.Resources.Load<AudioClip>(sl.audiofilename);
                A2.Play();
            } else {
                A1.clip = UnityEngine.Resources.Load<AudioClip>(sl.audiofilename);
                A1.Play();
            }
        }
    }

    private IEnumerator TypewriterText(SpeechLine sl) {
        typing = true;

        
        TMP_TextInfo textInfo = DialogueText.textInfo;
        
        Color32 toWhite = new Color(1.0f, 1.0f, 1.0f, 1.0f);

        int characterCount = sl.text.Length;

        // The bound includes characterCount itself, one index past the last character of the line.
        for (int i = 0; i <= characterCount; i++)
        {
            

            // Get the index of the material / sub text object used by this character.
            int meshIndex = textInfo.characterInfo[i].materialReferenceIndex;

            // Get the vertex colors of the mesh used by this text element (character or sprite).
            Color32[] newVertexColors = textInfo.meshInfo[meshIndex].colors32;

            // Get the index of the first vertex of this character.
            int vertexIndex = textInfo.characterInfo[i].vertexIndex;

            // Set new alpha values.
            newVertexColors[vertexIndex + 0] = toWhite;
            newVertexColors[vertexIndex + 1] = toWhite;
            newVertexColors[vertexIndex + 2] = toWhite;
            newVertexColors[vertexIndex + 3] = toWhite;

            // Pushes the updated vertex colors to the appropriate meshes when using either the Mesh Renderer or CanvasRenderer.
            DialogueText.UpdateVertexData(TMP_VertexDataUpdateFlags.Colors32);

            // Clearing typing mid-loop removes the delay, so the rest of the characters are
            // coloured in one frame.
            if (typing)
            {
                yield return new WaitForSeconds(delay);
            }
            

        }
        typing = false;

        yield return null;
    }

    // same as above but for tmp object


    private IEnumerator TypewriterTextTMP(TMP_Text DialogueText) {
        // In case the TMP component hasn't been initialized.
        DialogueText.ForceMeshUpdate();


        TMP_TextInfo textInfo = DialogueText.textInfo;
        
        Color32 toWhite = new Color(1.0f, 1.0f, 1.0f, 1.0f);

        // this doesn't include values that won't be visually displayed in-game (ie \n
        int characterCount = textInfo.characterCount;
        
        
        for (int i = 0; i < characterCount; i++) 
        {
            // Get the index of the material / sub text object used by this character.
            int meshIndex = textInfo.characterInfo[i].materialReferenceIndex;
            
            // Get the vertex colors of the mesh used by this text element (character or sprite).
            Color32[] newVertexColors = textInfo.meshInfo[meshIndex].colors32;

            // Get the index of the first vertex of this character.
            int vertexIndex = textInfo.characterInfo[i].vertexIndex;

            // Set new alpha values.
            newVertexColors[vertexIndex + 0] = toWhite;
            newVertexColors[vertexIndex + 1] = toWhite;
            newVertexColors[vertexIndex + 2] = toWhite;
            newVertexColors[vertexIndex + 3] = toWhite;

            // Pushes the updated vertex colors to the appropriate meshes when using either the Mesh Renderer or CanvasRenderer.
            DialogueText.UpdateVertexData(TMP_VertexDataUpdateFlags.Colors32);

            yield return new WaitForSeconds(delay);
        }
    }
        





    /// <summary>
    /// The method that <see cref="ExecuteSegment"/> calls when the current Segment is of type fork (<see cref="Segment.typeVar.fork"/>), passed in the Segment's choices (its 2 element list of <see cref="Choice"/> objects).
    /// Starts a <see cref="Coroutine"/>, containing a standard Conversation loop:
    /// <list type="number">
    /// <item><description>wait for the player to pick one of the choices</description></item>
    /// <item><description>change the dialogue section that we'll load (based on chosen option)</description></item>
    /// <item><description>exit the coroutine (<see cref="ExecuteNext"/>)</description></item>
    /// </list>
    /// </summary>
    /// <param name="choices">The Segment's choices (its 2 element list of <see cref="Choice"/> objects).</param>
    public IEnumerator ProcessFork(Choice[] choices) {
        chooseA = false;
        chooseB = false;
        waitingForChoice = true;

        while (true) {
            if (!waitingForChoice) {
                if (chooseA) {
                    // The choice's next is written into the fork segment itself, which changes the
                    // shared Conversation the next time this fork is run.
                    currentSeg.next = choices[0].next;
                    break;
                }
                if (chooseB) {
                    currentSeg.next = choices[1].next;
                    break;
                }
            }
            yield return null;
        }
        ExecuteNext();
    }

    /// <summary>
    /// The method for figuring out if we've reached the end of a conversation, or if there are other lines of dialogue (Segments) to display.
    /// Each Segment has a "next" field, populated from .txt conversation file while parsing conversations, that refers to the number of the next Segment. 
    /// The only Segment that will have "end" as its "next" field will be the last Segment of a conversation.
    /// If the "next" field is "end", this method calls <see cref="EndConversation"/>; 
    /// otherwise this method finds the Segment with the appropriate "number" in the currentConv's segmentDictionary, sets the currentSeg to it, and calls <see cref="ExecuteSegment"/>.
    /// </summary>
    private void ExecuteNext() {
        // The match is case-sensitive against "End"; any other value must be a key in
        // segmentDictionary, or the lookup throws.
        if (currentSeg.next.Equals("End")) {
            EndConversation();
            return;
        }

        int index = currentConv.segmentDictionary[currentSeg.next];
        currentSeg = currentConv.segments[index];
        ExecuteSegment();
    }

    /// <summary>
    /// This method is called when we've reached the end of the dialogue in our conversation, when the last Segment's "next" field is "End".
    /// Passes control back to the main gameplay loop, and re-sets up the game world if necessary.  
    /// </summary>
    protected virtual void EndConversation() {
        inconvo = false;

        DialogueText.gameObject.transform.parent.gameObject.SetActive(false);
        ClearSprites();

        manager.inConvo = false;

        // This check comes after the UI reset, so the dialogue box still closes when no
        // conversation is set.
        if (currentConv == null) { return; }
        
        if (currentConv.name == "Introduction") {
            
            manager.LeaveMenu();
        } else if (currentConv.name == "LightShop0") {
            manager.gamestate++;
            manager.cactus.SetActive(true);
            manager.panelluses.SetActive(true);
        } else if (currentConv.name == "WaterShop1") {
            manager.yuzu.SetActive(true);
            
        } else if (currentConv.name == "RockShop1") {
            manager.hollyla.SetActive(true);
        } else if (currentConv.name == "EnterWoods") {
            manager.EnterWoods();
        } else if (currentConv.name == "WoodsConvo") {
            manager.WalkinWoods();
        } else if (currentConv.name == "LookAtMachinery") {
            manager.pc.freezeplayer = false;
        } else if (currentConv.name == "FindAltar") {
            manager.PromptText.text = "[E] enter Abandoned Altar";
        }


        // Runs after every conversation, including ones that change PromptText above.
        manager.PromptText2.text = "[Q] Contemplate";
        // Cleared so the null check above can tell that no conversation is running.
        currentConv = null;
        manager.PromptText.gameObject.SetActive(true);
        DialogueText.text = "";

    }

    protected void ClearSprites() {
    }
}
