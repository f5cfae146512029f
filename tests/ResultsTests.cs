/*
 * Tests the results screen (EngineCount) and the closing credits (ClosingCredits). Results writes
 * the PlayerPrefs a finished level would leave, then builds EngineCount with nine chick objects,
 * the children Fill creates, animators, a mixer and the two next buttons, and activates it.
 * Credits builds one child panel per count, each holding a Text and an Image. The tests then
 * advance time in 0.02 s frames and check star keys, which panels are active, typed text and which
 * build index loads. After Reset, most tests use build index 7 as the level the results come from.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ResultsTests
{
    /// <summary>
    /// A negative bottle means none was found: bottleFound is 0 and PARCHEMINSELECTED is -1.
    /// </summary>
    static EngineCount Results(int atStart, int saved, int fromScene, int bottle = -1)
    {
        PlayerPrefs.SetInt("NbPoussinAtStart", atStart);
        PlayerPrefs.SetInt("NbPoussinSaved", saved);
        PlayerPrefs.SetInt("FromScene", fromScene);
        PlayerPrefs.SetInt("bottleFound", bottle < 0 ? 0 : 1);
        PlayerPrefs.SetInt("PARCHEMINSELECTED", bottle);
        World.MainCamera();
        var count = World.Add<EngineCount>("EngineCount");
        // The chicks are set before Fill, which only fills fields that are still null.
        count.listPoussins = Enumerable.Range(0, 9).Select(i => World.Obj("Poussin" + i, count)).ToArray();
        World.Fill(count);
        // StarsSpine is created by Fill, so its Animator can only be added after Fill has run.
        foreach (var go in count.listPoussins.Append(count.StarsSpine)) go.AddComponent<Animator>();
        count.FadeSpr.AddComponent<SpriteRenderer>();
        count.RawImageForFade.AddComponent<RawImage>();
        // Next and Grey look these two buttons up by name under Panel.
        World.Obj("ButtonNext", count.Panel.transform);
        World.Obj("ButtonNextGrey", count.Panel.transform);
        count.myAM = World.Mixer();
        count.gameObject.SetActive(true);
        return count;
    }

    static bool Next(EngineCount c) => c.Panel.transform.Find("ButtonNext").gameObject.activeSelf;
    static bool Grey(EngineCount c) => c.Panel.transform.Find("ButtonNextGrey").gameObject.activeSelf;

    [Fact]
    public void ResultsPopTheChicksSaveTheStarsUnlockTheNextLevelAndNextLoadsIt()
    {
        World.Reset();
        var results = Results(6, 4, 7);
        CultureInfo before = CultureInfo.CurrentCulture;
        // The first frame runs under the fr-FR culture, and the previous culture is restored at
        // once so it does not carry into later tests.
        CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
        World.Frames(1);
        CultureInfo.CurrentCulture = before;
        Assert.Equal(new System.DateTime(2017, 5, 2, 8, 0, 1), results.daysLeft);
        Assert.Equal("--- Level 3 ---", results.textLevel.text);
        // With 6 chicks at start, objects 0 to 5 are expected active and object 6 hidden.
        Assert.False(results.listPoussins[6].activeSelf);
        Assert.True(results.listPoussins[5].activeSelf);
        // For 4 of 6 saved from scene 7, the test expects the keys STAR12 and STAR22 set and
        // STAR32 unset.
        Assert.Equal(1, PlayerPrefs.GetInt("STAR12"));
        Assert.Equal(1, PlayerPrefs.GetInt("STAR22"));
        Assert.Equal(0, PlayerPrefs.GetInt("STAR32"));
        Assert.False(results.Panel.activeSelf);
        // After 4 s the count "4 / 6" is expected to be shown, the counting and star animations
        // triggered, the panel open with Next active, and NUMLEVELACTUAL at 3.
        World.Seconds(4f);
        Assert.Equal("4 / 6", results.text.text);
        Assert.True(results.listPoussins[3].GetComponent<Animator>().GetBool("TriggerCount"));
        Assert.True(results.StarsSpine.GetComponent<Animator>().GetBool("Trigger2"));
        Assert.True(results.Panel.activeSelf);
        Assert.True(Next(results));
        Assert.False(Grey(results));
        Assert.Equal(3, PlayerPrefs.GetInt("NUMLEVELACTUAL"));
        NavmeshToPlatformerPoussin._nbPoussinsRef = 4;
        // Next is expected to clear the chick counter and to load index 8 after a 2.1 s fade.
        results.btNext();
        Assert.Equal(0, NavmeshToPlatformerPoussin._nbPoussinsRef);
        World.Seconds(2.1f);
        Assert.Equal(8, SceneManager.GetActiveScene().buildIndex);
    }

    /// <summary>
    /// With scene 9 the keys end in 4: 2 of 3 saved gives two stars, 6 of 6 gives three, and 3 of 9
    /// gives one.
    /// </summary>
    [Theory]
    [InlineData(3, 2, 1, 1, 0)]
    [InlineData(6, 6, 1, 1, 1)]
    [InlineData(9, 3, 1, 0, 0)]
    public void StarsFollowHowManyChicksCameBack(int atStart, int saved, int star1, int star2, int star3)
    {
        World.Reset();
        Results(atStart, saved, 9);
        World.Frames(1);
        Assert.Equal(new[] { star1, star2, star3 }, new[] { PlayerPrefs.GetInt("STAR14"), PlayerPrefs.GetInt("STAR24"), PlayerPrefs.GetInt("STAR34") });
    }

    [Theory]
    [InlineData(2, false)]
    [InlineData(3, true)]
    public void WithoutAStarNextIsGreyUnlessTheLevelWasPassed(int saved, bool next)
    {
        World.Reset();
        // With no chick saved there is no star. Next shows only when the stored level is already
        // 3, and the stored value is expected to stay unchanged.
        PlayerPrefs.SetInt("NUMLEVELACTUAL", saved);
        var results = Results(3, 0, 7);
        World.Seconds(2f);
        Assert.Equal(next, Next(results));
        Assert.Equal(!next, Grey(results));
        Assert.Equal(saved, PlayerPrefs.GetInt("NUMLEVELACTUAL"));
    }

    [Fact]
    public void TheLastLevelLoadsScene20()
    {
        World.Reset();
        // Coming from 19, the results are expected to load index 20 on their own within 3 s.
        var results = Results(3, 3, 19);
        World.Seconds(3f);
        Assert.Equal(20, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void AFoundBottleIsShownGoldForBottle11ThenItsLetterIsTyped()
    {
        World.Reset();
        // The stored letter uses a NEWLINE marker, which is expected to come out as "\n" once
        // typed.
        PlayerPrefs.SetString("TEXTPARCHEMIN11", "Gold NEWLINEend");
        var results = Results(3, 1, 7, bottle: 11);
        // Bottle 11 is expected to show the gold animation and keep the main panel hidden. The
        // letter panel shows by 6.5 s, titled 12, and the typing ends by 9.1 s with the signature
        // and seal.
        World.Seconds(3f);
        Assert.True(results.spineBottleFoundGold.activeSelf);
        Assert.False(results.spineBottleFound.activeSelf);
        Assert.False(results.Panel.activeSelf);
        World.Seconds(3.5f);
        Assert.True(results.PanelParchemin.activeSelf);
        Assert.Equal("Letter N°12", results.textNumParcheminActual.text);
        World.Seconds(2.6f);
        Assert.Equal("Gold \nend", results.textParcheminActual.text);
        Assert.True(results.panelParcheminSign.activeSelf);
        Assert.True(results.panelParcheminSceau.activeSelf);
        // Returning from the letter is expected to swap back to the main panel.
        results.btReturnFromParchemin();
        World.Frames(1);
        Assert.False(results.PanelParchemin.activeSelf);
        Assert.True(results.Panel.activeSelf);
    }

    [Fact]
    public void ABottleOtherThan11IsShownPlain()
    {
        World.Reset();
        var results = Results(3, 1, 7, bottle: 4);
        World.Seconds(3f);
        Assert.True(results.spineBottleFound.activeSelf);
        Assert.False(results.spineBottleFoundGold.activeSelf);
    }

    [Theory]
    [InlineData(true, 7)]
    [InlineData(false, 0)]
    public void RestartReloadsTheLevelAndMenuLoadsScene0AfterTheFade(bool restart, int scene)
    {
        World.Reset();
        var results = Results(3, 1, 7);
        World.Seconds(3f);
        JackBarauController._nbPoussins = 2;
        // Both buttons are expected to clear the chick count and show the loading bar. The screen
        // still exists at 1.5 s, and the scene changes by 2.1 s.
        if (restart) results.btRestart(); else results.btMM();
        Assert.Equal(0, JackBarauController._nbPoussins);
        Assert.True(results.loadingBar.gameObject.activeSelf);
        World.Seconds(1.5f);
        // A UnityEngine.Object converts to false once destroyed, so this checks that the old scene
        // has not yet unloaded.
        Assert.True(results);
        World.Seconds(0.6f);
        Assert.Equal(scene, SceneManager.GetActiveScene().buildIndex);
    }

    static ClosingCredits Credits(int panels, params float[] laps)
    {
        var credits = World.Add<ClosingCredits>("Credits");
        for (int i = 0; i < panels; i++)
        {
            var panel = World.Obj("Panel" + i, credits);
            World.Obj("Text", panel.transform).AddComponent<Text>();
            World.Obj("Image", panel.transform).AddComponent<Image>();
        }
        credits.laps = laps;
        credits.gameObject.SetActive(true);
        return credits;
    }

    static GameObject Panel(ClosingCredits c, int i) => c.transform.Find("Panel" + i).gameObject;

    [Fact]
    public void CreditsShowThePanelsInTurnThenAClickLoadsScene0()
    {
        World.Reset();
        // Three panels with a single lap value: panel 1 is hidden at first and the first text
        // fades in from near 0.
        var credits = Credits(3, 2f);
        World.Frames(1);
        Assert.False(Panel(credits, 1).activeSelf);
        Assert.InRange(credits.texts[0].color.a, 0f, 0.1f);
        // Panel 0's text is expected fully opaque at 2.9 s, and panel 1 to replace it by 4.1 s.
        World.Seconds(2.9f);
        Assert.Equal(1f, credits.texts[0].color.a, 3);
        Assert.True(Panel(credits, 0).activeSelf);
        World.Seconds(1.2f);
        Assert.False(Panel(credits, 0).activeSelf);
        Assert.True(Panel(credits, 1).activeSelf);
        World.Seconds(5.5f);
        Assert.True(Panel(credits, 1).activeSelf);
        // Panel 2 should be showing, with fsm at theEnd, about 15.6 s in, and a click then loads
        // scene 0.
        World.Seconds(6f);
        Assert.Equal(ClosingCredits.FSM.theEnd, credits.fsm);
        Assert.True(Panel(credits, 2).activeSelf);
        World.Click();
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        // Unity's == treats a destroyed object as null, so this checks that the scene load removed
        // the credits.
        Assert.True(credits == null);
    }

    [Fact]
    public void LoopingCreditsStartOverAndExitOptionsFadesOut()
    {
        World.Reset();
        var credits = Credits(2, 0.5f, 0.5f);
        // With looping on, two half-second panels are expected to reach the loop fade-out by 4.5 s
        // and to start over at panel 0 1.2 s later.
        credits.bLoop = true;
        World.Seconds(4.5f);
        Assert.Equal(ClosingCredits.FSM.fadeOutLastForLoop, credits.fsm);
        World.Seconds(1.2f);
        Assert.Equal(0, credits.idPanel);
        Assert.True(Panel(credits, 0).activeSelf);
        Assert.False(Panel(credits, 1).activeSelf);
        float alpha = credits.images[0].color.a;
        // exitOptions is expected to start fading the first image at once and to reach near zero
        // alpha in its own FSM state.
        credits.exitOptions();
        World.Seconds(0.1f);
        Assert.True(credits.images[0].color.a < alpha);
        World.Seconds(1.5f);
        Assert.Equal(ClosingCredits.FSM.fadeOutLastForExitOptions, credits.fsm);
        Assert.InRange(credits.images[0].color.a, 0f, 0.05f);
    }
}
