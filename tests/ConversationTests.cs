using System.Collections.Generic;
using System.IO;
using System.Linq;
using ConversationSystem;
using TMPro;
using UnityEngine;
using Xunit;

// The stand-in engine keeps its scene in static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ConversationTests
{
    internal static string Dialogue => Host.Get("DialogueText").GetComponent<TMP_Text>().text;
    internal static bool Shown(string name) => Host.Get(name).activeInHierarchy;
    internal static void Do(params string[] commands)
    {
        foreach (string c in commands) Host.Do(c);
    }

    internal static SolsticeGameManager Episode1()
    {
        Host.Build("episode1");
        Do("wait 0.1", "space", "space", "a", "space");
        return Host.Get("GameManager").GetComponent<SolsticeGameManager>();
    }

    [Fact]
    public void LinesShowOneByOneAndTheEndComesOnePressAfterTheLast()
    {
        SolsticeGameManager m = Episode1();
        Do("enter LightShop0");
        Assert.Equal("Panelluses: Come in! The light shop is open again.", Dialogue);
        Do("space");
        Assert.Equal("Panelluses: Take this cactus, it kept me company all winter.", Dialogue);
        Assert.True(Shown("DialogueBox"));
        Do("space");
        Assert.False(Shown("DialogueBox"));
        Assert.Equal(1, m.gamestate);
        Assert.True(Shown("cactus") && Shown("panelluses"));
        Assert.Equal("[Q] Contemplate", m.PromptText2.text);
        m.cm.DisplayLine(new SpeechLine { text = "With a voice.", audiofilename = "Voices/line" });
        Assert.Equal("With a voice.", Dialogue);
    }

    [Theory]
    [InlineData("a", "Lanterns still hang over the square from last night.")]
    [InlineData("b", "The shopkeepers are raising their shutters.")]
    public void AForkGoesDownTheChosenBranchToTheEnd(string key, string line)
    {
        Host.Build("episode1");
        Do("wait 0.1", "space", "space");
        Assert.StartsWith("[A]", Dialogue);
        Do(key);
        Assert.Equal(line, Dialogue);
        Do("space");
        Assert.False(Shown("DialogueBox"));
        Assert.False(Shown("Menu"));
        Assert.False(Host.player.freezeplayer);
    }

    [Fact]
    public void Episode1ConversationsChangeTheWorldWhenTheyEnd()
    {
        SolsticeGameManager m = Episode1();
        void Play(string name)
        {
            Host.player.StopPlayer();
            Do("enter " + name, "space");
            Assert.False(Shown("DialogueBox"));
        }
        Play("WaterShop1");
        Assert.True(Shown("yuzu"));
        Play("RockShop1");
        Assert.True(Shown("hollyla"));
        Play("EnterWoods");
        Assert.True(Shown("MainCamera"));
        Assert.Same(m.woodspath, Host.player.playerPath);
        Assert.Equal(10, Host.player.transform.position.z);
        Play("WoodsConvo");
        Assert.False(Host.player.freezeplayer);
        Play("LookAtMachinery");
        Assert.False(Host.player.freezeplayer);
        Play("FindAltar");
        Assert.Equal("[E] enter Abandoned Altar", m.PromptText.text);
    }

    [Fact]
    public void AStarterStartsWhenThePlayerTouchesIt()
    {
        Episode1();
        GameObject starter = Host.Get("WaterShop1");
        Do("wait 1");
        starter.SendMessage("OnTriggerEnter", Host.Get("Rock").GetComponent<Collider>());
        Assert.False(Shown("DialogueBox"));
        starter.SendMessage("OnTriggerEnter", Host.player.GetComponent<Collider>());
        Assert.Equal("The water shop smells of rain. Yuzu waves from behind the counter.", Dialogue);
        Do("space");
        starter.SendMessage("OnTriggerEnter", Host.player.GetComponent<Collider>());
        Assert.False(Shown("DialogueBox"));
    }

    [Fact]
    public void AnUnknownConversationThrows()
    {
        Host.Build("summer");
        Assert.Throws<KeyNotFoundException>(() => Host.Get("GameManager").GetComponent<Ep2CM>().StartConversation("Nowhere"));
    }

    [Fact]
    public void ParsingKeepsNumbersChoicesAndEmptyPieces()
    {
        var c = new Conversation("Talk\n# 7 fork\nA > 9\nB > End\n# 9\nHello\n> End\n");
        Assert.Equal("Talk", c.name);
        Assert.Equal(Segment.typeVar.fork, c.segments[0].type);
        Assert.Equal(new[] { "9", "End" }, c.segments[0].choices.Select(ch => ch.next));
        Assert.Equal(1, c.segmentDictionary["9"]);
        Assert.Equal("Hello", c.segments[1].dialogue.Single().text);
        var empty = new Conversation("\n");
        Assert.Equal("", empty.name);
        Assert.Empty(empty.segments);
    }

    [Theory]
    [InlineData("Episode1.txt", "Introduction LightShop0 WaterShop1 RockShop1 EnterWoods WoodsConvo LookAtMachinery FindAltar Altar1")]
    [InlineData("Episode2.txt", "PreIntro PreIntro2 SpiritConvo Introduction SummerScene LightShop LightShop1 RockShop WaterShop Altar Cactus Yuzu Transport LookatGalaxies LookatBuildings TalktoSpirit1 AtClearing Spiritworld Spiritworld2")]
    public void TheShippedScriptsHoldEveryConversationTheCodeStarts(string file, string names)
    {
        var convos = File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Conversation", file))
            .Split('~').Select(s => new Conversation(s)).ToDictionary(c => c.name);
        Assert.Equal(names.Split(' ').OrderBy(n => n), convos.Keys.OrderBy(n => n));
        foreach (Conversation c in convos.Values)
        {
            foreach (Segment s in c.segments)
            {
                IEnumerable<string> next = s.type == Segment.typeVar.fork ? s.choices.Select(ch => ch.next) : new[] { s.next };
                Assert.All(next, n => Assert.True(n == "End" || c.segmentDictionary.ContainsKey(n), c.name));
            }
        }
    }
}
