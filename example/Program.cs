/* The example host: does the part of Unity's scene files and player loop for one scene.
 * It builds the scene's objects in code, sets their fields as the scene would, then runs frames
 * from commands typed on standard input and prints what the player would see change.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    public const float Frame = 0.02f;
    static readonly List<GameObject> objects = new List<GameObject>();
    public static PlayerController player;
    public static string loaded;
    public static bool quit;

    static Host()
    {
        Application.quitting += () => quit = true;
        SceneManager.sceneLoaded += (s, mode) => loaded = s.name;
    }

    static void Main(string[] args)
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Build(args.Length > 0 ? args[0] : "episode1");
        var seen = new Dictionary<string, string>();
        Show(seen, true);
        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            try { Do(line); }
            catch (Exception e) { Console.Error.WriteLine(e.Message); }
            Show(seen, false);
        }
    }

    public static GameObject Get(string name) => objects.Find(o => o.name == name);

    static GameObject Make(string name, bool active = true, GameObject parent = null)
    {
        var o = new GameObject(name);
        o.transform.parent = parent?.transform;
        o.SetActive(active);
        objects.Add(o);
        return o;
    }

    static T Add<T>(string name, bool active = true) where T : Component, new() => Make(name, active).AddComponent<T>();

    static Vector3[] Waypoints(float z) => Enumerable.Range(0, 5).Select(i => new Vector3(i, 0, z)).ToArray();

    /// <summary>Builds "episode1", "spirit", "summer" or "spiritworld" and runs its first frame.</summary>
    public static void Build(string scene)
    {
        Engine.Reset();
        objects.Clear();
        loaded = null;
        quit = false;
        bool ep1 = scene == "episode1";

        // GameManager stays inactive until its fields are set, so Awake finds the script.
        // The conversation manager comes first, so it reads this frame's keys before the manager starts a conversation.
        GameObject gm = Make("GameManager", false);
        ConversationManager cm = ep1 ? gm.AddComponent<ConversationManager>() : gm.AddComponent<Ep2CM>();
        SolsticeGameManager m = ep1 ? gm.AddComponent<SolsticeGameManager>() : gm.AddComponent<Episode2Manager>();
        string file = Path.Combine(AppContext.BaseDirectory, "Conversation", ep1 ? "Episode1.txt" : "Episode2.txt");
        cm.FullScript = new TextAsset(File.ReadAllText(file));
        cm.manager = m;
        m.cm = cm;
        cm.DialogueText = Make("DialogueText", true, Make("DialogueBox", false)).AddComponent<TMP_Text>();
        cm.myaudio = Add<AudioSource>("Voice");
        cm.speechAudio = new[] { new AudioClip() };

        m.PromptText = Add<TMP_Text>("PromptText");
        m.PromptText2 = Add<TMP_Text>("PromptText2");
        m.fadeout = Add<Image>("Fadeout");
        m.looping = Add<AudioSource>("Music");
        m.exteriorAmbient = Add<AudioSource>("Ambience");
        m.Menu = new[] { Make("Menu") };
        m.MainCam = Add<Camera>("MainCamera", false);
        m.woodspath = Waypoints(10);
        m.cactus = Make("cactus", false);
        m.panelluses = Make("panelluses", false);
        m.yuzu = Make("yuzu", false);
        m.hollyla = Make("hollyla", false);

        player = m.pc = Add<PlayerController>("Player");
        player.gameObject.tag = "Player";
        player.gameObject.AddComponent<Collider>();
        player.playerPath = Waypoints(0);
        player.freezeplayer = true;
        foreach (string t in new[] { "Rock", "Light", "Woods", "Water", "Altar", "Cactus", "Yuzu", "Spiritlight", "Buildings", "Galaxies", "Spirit1" })
        {
            Add<Collider>(t);
        }

        if (ep1)
        {
            GameObject bottle = Make("AltarBottle", false);
            Renderer bottleRenderer = bottle.AddComponent<Renderer>();
            Altar altar = bottle.AddComponent<Altar>();
            altar.bottle = bottle.transform;
            bottle.transform.localEulerAngles = new Vector3(0, 0, 330);
            altar.minRot = 320;
            altar.maxRot = 340;
            altar.liquid = Make("Liquid", false, bottle).transform;
            altar.liquid.gameObject.AddComponent<Renderer>();
            altar.liquid.localScale = new Vector3(1, 0, 1);
            altar.pourSpeed = 2;
            altar.maxScale = 1;
            altar.liquidPlane = Make("LiquidPlane").transform;
            altar.maxHeight = 0.02f;
            altar.planeScale = 1.02f;
            altar.altarAudio = Add<AudioSource>("AltarSound");
            altar.particles = Add<ParticleSystem>("Particles", false);
            altar.endAltar = true;
            AltarCam altarCam = Add<AltarCam>("AltarCam", false);
            altarCam.altarBottle = bottle;
            altarCam.bottleRenderer = bottleRenderer;
            // One starter trigger for each conversation that EndConversation reacts to.
            foreach (string c in new[] { "Introduction", "LightShop0", "WaterShop1", "RockShop1", "EnterWoods", "WoodsConvo", "LookAtMachinery", "FindAltar" })
            {
                ConversationStarter starter = Add<ConversationStarter>(c);
                starter.ConversationName = c;
                starter.gameObject.AddComponent<Collider>();
            }
        }
        else
        {
            Episode2Manager e = (Episode2Manager)m;
            Ep2CM e2 = (Ep2CM)cm;
            e.scene = scene;
            e2.ep2manager = e;
            e.boss = Make("Boss", false);
            e.celebratoryTexts = Enumerable.Range(1, 4).Select(i => Make("Celebration" + i, false)).ToList();
            e.lightgame = Make("LightGame", false);
            e.particles = Make("LightParticles", false);
            e.bottle = e2.bottle = Make("Bottle", false);
            e.endtext = Make("EndText", false);
            e.transition = Make("Transition", false);
            e2.video = Make("Video");
            e2.bpc = Make("BPC");
            e2.lightfading = Make("Sunlight");
            e2.lightfading.AddComponent<Light>();
            e2.lightfading.AddComponent<Lightfading>().enabled = false;
        }
        gm.SetActive(true);
        Engine.Step(Frame);
        // The player starts inside the introduction's trigger.
        if (ep1) Do("enter Introduction");
    }

    /// <summary>Runs one typed command, then a few frames without keys.</summary>
    public static void Do(string command)
    {
        string[] w = command.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return;
        switch (w[0])
        {
            case "wait":
                Run(float.Parse(w[1]));
                return;
            case "enter":
            case "leave":
                // Physics tells both objects, the player and the trigger.
                string message = w[0] == "enter" ? "OnTriggerEnter" : "OnTriggerExit";
                GameObject trigger = Get(w[1]);
                player.gameObject.SendMessage(message, trigger.GetComponent<Collider>());
                trigger.SendMessage(message, player.GetComponent<Collider>());
                break;
            case "show":
            case "hide":
                Get(w[1]).SetActive(w[0] == "show");
                break;
            case "send":
                Get(w[1]).SendMessage(w[2], null);
                break;
            default:
                KeyCode key = w[0] == "left" ? KeyCode.LeftArrow : w[0] == "right" ? KeyCode.RightArrow : Enum.Parse<KeyCode>(w[0], true);
                for (int i = w.Length > 1 ? int.Parse(w[1]) : 1; i > 0; i--)
                {
                    Engine.Step(Frame, key);
                }
                break;
        }
        Run(0.1f);
    }

    static void Run(float seconds)
    {
        for (float t = 0; t < seconds; t += Frame)
        {
            Engine.Step(Frame);
        }
    }

    // Prints what changed since the last call; the first call prints only the texts and the player's place.
    static void Show(Dictionary<string, string> seen, bool first)
    {
        var now = new Dictionary<string, string> { ["scene loaded"] = loaded, ["game"] = quit ? "quits" : null };
        foreach (GameObject o in objects)
        {
            now[o.name] = o.activeInHierarchy ? "shown" : "hidden";
            if (o.GetComponent<TMP_Text>() is TMP_Text text) now[o.name + " text"] = text.text;
            if (o.GetComponent<AudioSource>() is AudioSource a) now[o.name + " volume"] = a.isPlaying ? a.volume.ToString("0.0") : "stopped";
            if (o.GetComponent<Image>() is Image i) now[o.name + " alpha"] = i.color.a.ToString("0.00");
            if (o.GetComponent<Light>() is Light l) now[o.name + " intensity"] = l.intensity.ToString("0.0");
            if (o.GetComponent<Renderer>() is Renderer r) now[o.name + " renderer"] = r.enabled ? "on" : "off";
        }
        now["Player at"] = player.currentt.ToString("0.0");
        foreach (var (key, value) in now)
        {
            if (seen.TryGetValue(key, out string was) && was == value) continue;
            seen[key] = value;
            if (!first || key.EndsWith(" text") && value != "" || key == "Player at") Console.WriteLine($"{key}: {value}");
        }
    }
}
