/*
 * Each test builds a scene through Host, drives it with scripted steps through the statically
 * imported Do helper, and checks dialogue text, prompts, object visibility, loaded scene names and
 * the quit flag. Episode2 builds a named scene and returns the Episode2Manager on its GameManager
 * object, so tests can read its prompt, audio and state fields. The last two tests skip scene
 * building: they reset Engine, create bare objects and step frames by hand to sample coroutine
 * fades and oscillating transforms.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static ConversationTests;

public class SceneTests
{
    /// <summary>
    /// Build runs before Get so the lookup finds the GameManager of the scene just built.
    /// </summary>
    static Episode2Manager Episode2(string scene)
    {
        Host.Build(scene);
        return Host.Get("GameManager").GetComponent<Episode2Manager>();
    }

    [Fact]
    public void SpiritSceneLeadsBackToSummer()
    {
        Episode2Manager m = Episode2("spirit");
        Assert.Equal("You drift in a world without light.", Dialogue);
        Assert.Equal("[W/Left Arrow] move", m.PromptText.text);
        Do("space", "space");
        // Celebrations 1 to 3 must disappear after a 2 second wait and the fourth after 3 seconds;
        // each is checked shown before its wait and hidden after, so they appear one at a time in
        // order.
        for (int i = 1; i <= 4; i++)
        {
            Assert.True(Shown("Celebration" + i));
            Do(i < 4 ? "wait 2" : "wait 3");
            Assert.False(Shown("Celebration" + i));
        }
        Do("enter Rock", "leave Rock");
        Assert.Equal("A pull, faint but certain, toward home.", Dialogue);
        Do("space");
        Assert.Equal("[E] Return to Town", m.PromptText.text);
        Do("e");
        Assert.True(Shown("Boss") && Shown("DialogueBox"));
        Assert.False(Shown("Player"));
        Do("return");
        Assert.Equal("Spirit of darkness: So you want to go back to the summer.", Dialogue);
        Do("space", "space");
        Assert.True(Shown("Bottle"));
        // Asserting no load at 6.5 seconds and a load of Summer at 7 seconds brackets the delay
        // between the bottle appearing and the scene change.
        Do("wait 6.5");
        Assert.Null(Host.loaded);
        Do("wait 0.5");
        Assert.Equal("Summer", Host.loaded);
    }

    [Fact]
    public void SummerSceneLeadsToTheWorldOfDarkness()
    {
        Episode2Manager m = Episode2("summer");
        // The source is captured once so the later isPlaying check refers to the same AudioSource
        // that was playing earlier.
        AudioSource music = m.looping;
        Do("wait 5");
        Assert.True(music.isPlaying && music.volume >= 0.5f);
        Do("return");
        Assert.False(Shown("Menu"));
        Assert.Equal("Summer has come to town, and the days are long.", Dialogue);
        Do("space", "wait 0.1");
        Assert.False(Shown("Video"));
        Assert.Equal("The air is warm. Everyone is out in the street.", Dialogue);
        Do("space", "wait 5");
        Assert.False(music.isPlaying);
        Assert.True(m.exteriorAmbient.volume >= 1);
        Do("enter Light", "e");
        Assert.StartsWith("Panelluses: You again!", Dialogue);
        // Talking at Light must move the manager to gamestate 6 before the second conversation.
        Assert.Equal(6, m.gamestate);
        Do("space", "e");
        Assert.StartsWith("Panelluses: The woods", Dialogue);
        Do("space", "leave Light", "enter Woods");
        Assert.Equal("[E] Catch some light", m.PromptText.text);
        Do("e");
        Assert.True(Shown("LightGame"));
        Assert.False(Shown("Player"));
        // BottleFull is sent to GameManager directly instead of playing the light game; afterwards
        // the bottle and player must both be shown again.
        Do("send GameManager BottleFull");
        Assert.True(Shown("Bottle") && Shown("Player"));
        Do("wait 5");
        Assert.Equal("The bottle is full of light. The clearing looks unfamiliar.", Dialogue);
        Assert.True(Shown("LightParticles"));
        Do("space");
        Assert.Equal("[E] Where am I?", m.PromptText.text);
        Do("e", "space");
        Assert.True(Host.Get("Sunlight").GetComponent<Lightfading>().enabled);
        Do("wait 5");
        Assert.Equal(0, Host.Get("Sunlight").GetComponent<Light>().intensity);
        Assert.Equal("WorldOfDarkness", Host.loaded);
    }

    [Fact]
    public void SpiritWorldEndsAndEscapeQuits()
    {
        Episode2Manager m = Episode2("spiritworld");
        Do("space", "wait 0.1");
        Assert.False(Shown("BPC"));
        Assert.Equal("Somewhere nearby, a light is waiting to be caught.", Dialogue);
        Do("space", "enter Spiritlight");
        Assert.Equal("[E] Catch some light", m.PromptText.text);
        Do("e");
        Assert.True(Shown("LightGame"));
        // GameObject.Find only returns active objects, so null here means the prompt is hidden
        // while the light game is shown; the Assert.Same below checks the same prompt object is
        // active again.
        Assert.Null(GameObject.Find("PromptText"));
        Do("send GameManager BottleFull", "enter Spirit1");
        Assert.Same(m.PromptText.gameObject, GameObject.Find("PromptText"));
        Assert.Equal("[E] Talk to spirit", m.PromptText.text);
        Do("e");
        Assert.Equal("Spirit: Not many come back from the summer.", Dialogue);
        // An escape before the end text must not quit; only after the 5 second wait, with EndText
        // shown, does the second escape set Host.quit.
        Do("space", "leave Spirit1", "escape");
        Assert.False(Host.quit);
        Do("wait 5");
        Assert.True(Shown("EndText"));
        Do("escape");
        Assert.True(Host.quit);
    }

    [Fact]
    public void LeavingATriggerClearsThePromptAndPublicCallsWork()
    {
        Episode2Manager m = Episode2("summer");
        Do("enter Rock");
        Assert.Equal("Rock", m.location);
        // Leaving the trigger must clear the prompt to an empty string and reset location to null,
        // and UnfreezePlayer must clear pc.freezeplayer.
        Do("leave Rock", "send GameManager UnfreezePlayer");
        Assert.Equal("", m.PromptText.text);
        Assert.Null(m.location);
        Assert.False(m.pc.freezeplayer);
        Do("send GameManager LoadDark");
        Assert.Equal("WorldOfDarkness", Host.loaded);
    }

    [Fact]
    public void TheAltarTiltsPoursOnceAndStartsAltar1()
    {
        Episode1();
        Do("show AltarCam");
        Transform bottle = Host.Get("AltarBottle").transform;
        Altar altar = bottle.GetComponent<Altar>();
        // localEulerAngles reports in the range 0 to 360, so the expected tilts read 340 after
        // right 20 and 321 after left 19, each within three decimals; no particles show yet, and
        // three more left steps must start the pour.
        Do("right 20");
        Assert.Equal(340, bottle.localEulerAngles.z, 3);
        Do("left 19");
        Assert.Equal(321, bottle.localEulerAngles.z, 3);
        Assert.False(Shown("Particles"));
        Do("left 3");
        Assert.True(Shown("Particles") && Host.Get("AltarSound").GetComponent<AudioSource>().isPlaying);
        Assert.True(altar.liquid.localScale.y > 0);
        // After 3 seconds the pour must be finished, the bottle renderer off, the particles
        // stopped, the altar line spoken and the fade image partly opaque.
        Do("wait 3");
        Assert.True(altar.finishedPour);
        Assert.False(bottle.GetComponent<Renderer>().enabled);
        Assert.False(Host.Get("Particles").GetComponent<ParticleSystem>().isPlaying);
        Assert.Equal("The light settles into the altar and the clearing begins to glow.", Dialogue);
        Assert.True(Host.Get("Fadeout").GetComponent<Image>().color.a > 0);
    }

    [Fact]
    public void TheAltarCamShowsTheBottleUntilThePourIsDone()
    {
        Host.Build("episode1");
        Renderer bottle = Host.Get("AltarBottle").GetComponent<Renderer>();
        Renderer liquid = Host.Get("Liquid").GetComponent<Renderer>();
        Do("show AltarCam");
        Assert.True(Shown("AltarBottle") && bottle.enabled && liquid.enabled);
        Do("hide AltarCam");
        Assert.False(bottle.enabled || liquid.enabled);
        // Setting finishedPour by hand shows that once the pour is done, showing AltarCam no
        // longer enables the bottle or liquid renderers.
        bottle.GetComponent<Altar>().finishedPour = true;
        Do("show AltarCam");
        Assert.False(bottle.enabled || liquid.enabled);
    }

    [Fact]
    public void ThePlayerWalksWhenFreeAndReportsTriggers()
    {
        Host.Build("episode1");
        // Walking before the opening lines are dismissed leaves currentt at 0.
        Do("w 10");
        Assert.Equal(0, Host.player.currentt);
        Do("space", "space", "a", "space", "w 25", "left 25");
        Assert.Equal(1, Host.player.currentt, 3);
        Assert.Equal(1, Host.player.transform.position.x, 3);
        // A long walk stops at x 4, and after StopPlayer further walking leaves currentt at 4.
        Do("w 500");
        Assert.Equal(4, Host.player.transform.position.x, 3);
        Host.player.StopPlayer();
        Do("w 10", "enter Water");
        Assert.Equal(4, Host.player.currentt, 3);
        SolsticeGameManager m = Host.Get("GameManager").GetComponent<SolsticeGameManager>();
        Assert.Equal("Water", m.location);
        Do("leave Water");
        Assert.Null(m.location);
    }

    [Fact]
    public void AudioAndImagesFade()
    {
        // Reset clears earlier objects; the BounceScript serves only as a host for the fade
        // coroutines.
        Engine.Reset();
        var o = new GameObject("o");
        MonoBehaviour runner = o.AddComponent<BounceScript>();
        AudioSource a = o.AddComponent<AudioSource>(), b = o.AddComponent<AudioSource>(), c = o.AddComponent<AudioSource>();
        Image image = o.AddComponent<Image>();
        Engine.Step(Host.Frame);
        runner.StartCoroutine(AudioController.FadeOut(a, 2));
        runner.StartCoroutine(AudioController.FadeIn(b, 2, 0.5f));
        runner.StartCoroutine(AudioController.FadeInPlay(c, 4, 1));
        runner.StartCoroutine(AudioController.FadeImage(image, 1));
        // One step before the coroutines start plus 49 after; the volumes and alpha are sampled to
        // two decimals.
        for (int i = 1; i < 50; i++) Engine.Step(Host.Frame);
        Assert.Equal(0.5f, a.volume, 2);
        Assert.Equal(0.5f, b.volume, 2);
        Assert.Equal(0.25f, c.volume, 2);
        Assert.Equal(0.05f, image.color.a, 2);
        // After 60 more steps the fade out has stopped source a, while b and c still play and b
        // holds 0.5 to one decimal.
        for (int i = 0; i < 60; i++) Engine.Step(Host.Frame);
        Assert.False(a.isPlaying);
        Assert.True(b.isPlaying && c.isPlaying);
        Assert.Equal(0.5f, b.volume, 1);
    }

    [Fact]
    public void BounceAndSizeChangerSwingBetweenTheirBounds()
    {
        Engine.Reset();
        Transform bounce = new GameObject("b").AddComponent<BounceScript>().transform;
        SizeChanger size = new GameObject("s").AddComponent<SizeChanger>();
        size.bottomScale = 1;
        size.topScale = 1.1f;
        size.speed = 0.01f;
        // low starts at 1 and high at 0 so the first sample replaces both; top and bottom start at
        // the bottom scale of 1.
        float low = 1, high = 0, top = 1, bottom = 1;
        for (int i = 0; i < 100; i++)
        {
            Engine.Step(Host.Frame);
            low = System.Math.Min(low, bounce.position.y);
            high = System.Math.Max(high, bounce.position.y);
            Vector3 s = size.transform.localScale;
            Assert.Equal(s.x, s.z);
            Assert.Equal(1, s.y);
            top = System.Math.Max(top, s.x);
            bottom = System.Math.Min(bottom, s.x);
        }
        // The bounce must swing to about plus and minus 0.02 around y 0, and the scale must reach
        // between 1.1 and 1.115 and drop to between 0.985 and 1, while y stays 1 and x always
        // equals z.
        Assert.InRange(high, 0.019f, 0.023f);
        Assert.InRange(low, -0.023f, -0.019f);
        Assert.InRange(top, 1.1f, 1.115f);
        Assert.InRange(bottom, 0.985f, 1f);
    }
}
