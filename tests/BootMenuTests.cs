using System.Globalization;
using System.Linq;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class BootMenuTests
{
    [Fact]
    public void SplashSavesTheFlagAndLoadsScene3()
    {
        World.Reset();
        World.Add<Splash>("Splash").gameObject.SetActive(true);
        // One frame is enough here, because the stub applies a scene load at the end of the frame
        // in which it was requested.
        World.Frames(1);
        Assert.Equal(1, PlayerPrefs.GetInt("FROMSPLASH"));
        Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void LogoFadesInThenShowsLoadingAndLoadsScene1()
    {
        World.Reset();
        var fade = World.Fill(World.Add<fadeWhiteToQuasanoToWhiteToGreen>("Fade"));
        // The renderer is added before the object is activated, so that it already exists when the
        // script starts.
        fade.quasano.AddComponent<MeshRenderer>();
        fade.timeLogo1 = 2f;
        fade.gameObject.SetActive(true);
        World.Frames(26);
        // The third argument compares to three decimal places, so small frame-step rounding in the
        // fade still passes.
        Assert.Equal(0.25f, fade.matQuasano.color.a, 3);
        Assert.False(fade.waitLoading.activeSelf);
        // The two steps bracket the load: the scene is still 0 after 1.4 more seconds and is 1
        // after a further 0.2 seconds.
        World.Seconds(1.4f);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        World.Seconds(0.2f);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void TitleSplashHoldsUntilAPressThenFadesOutAndLoadsWithTheBar()
    {
        World.Reset();
        var title = World.Fill(World.Add<SplashTitle>("SplashTitle"));
        title.speed = 2f;
        title.numNextLeve = 2;
        title.gameObject.SetActive(true);
        World.Seconds(3f);
        // With no input, the splash holds fully opaque and the loading bar stays hidden, even
        // after 3 seconds.
        Assert.Equal(1f, title.splash.color.a);
        Assert.False(title.loadingBar.gameObject.activeSelf);
        // The button is held for exactly one frame. GetMouseButtonDown is true only in the frame
        // where the state changed, and releasing afterwards keeps later frames from seeing a fresh
        // press.
        Input.SetMouseButton(0, true);
        World.Frames(1);
        Input.SetMouseButton(0, false);
        Assert.True(title.loadingBar.gameObject.activeSelf);
        Assert.True(title.loadingText.enabled);
        World.Seconds(0.4f);
        // A range is used because the alpha is sampled at frame boundaries rather than at an exact
        // time.
        Assert.InRange(title.splash.color.a, 0.1f, 0.3f);
        World.Seconds(0.2f);
        // 0.9 is what the stub's AsyncOperation reports as progress while isDone is false, so the
        // bar shows the value from before the scene switched.
        Assert.Equal(0.9f, title.loadingBar.value);
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void EscapeQuitsTheTitleSplash()
    {
        World.Reset();
        World.Fill(World.Add<SplashTitle>("SplashTitle")).gameObject.SetActive(true);
        Input.SetKey(KeyCode.Escape, true);
        World.Frames(1);
        // The stub's Quit only sets this flag, so the test can observe the request without the
        // process exiting.
        Assert.True(Application.quitCalled);
    }

    [Fact]
    public void LanguageComesFromTheSystemSurvivesLoadsAndPicksTheTexts()
    {
        World.Reset();
        CultureInfo before = CultureInfo.CurrentUICulture;
        // The culture is French only while the script activates, and it is restored straight
        // after. Reading the static _bFrench afterwards proves the language was captured during
        // activation.
        CultureInfo.CurrentUICulture = new CultureInfo("fr-FR");
        var first = World.Add<simpleTestFirstTime>("simpleTestFirstTime");
        first.gameObject.SetActive(true);
        CultureInfo.CurrentUICulture = before;
        Assert.True(simpleTestFirstTime._bFrench);
        SceneManager.LoadScene(2);
        World.Frames(1);
        // Assert.True(first) uses the engine object's bool conversion, which is false once the
        // object has been destroyed. The object survived the scene load, which in the stub
        // destroys every object whose root is not kept.
        Assert.True(first);
        var generic = World.Fill(World.Add<generic>("Generic"));
        generic.gameObject.SetActive(true);
        World.Frames(1);
        Assert.True(generic.FR.activeSelf);
        Assert.False(generic.EN.activeSelf);
    }

    static engineMM Menu(bool firstTime, bool french = false)
    {
        World.MainCamera();
        var first = World.Add<simpleTestFirstTime>("simpleTestFirstTime");
        first.gameObject.SetActive(true);
        first.bFirstTime = firstTime;
        simpleTestFirstTime._bFrench = french;
        var mm = World.Fill(World.Add<engineMM>("engineMM"));
        // These create 15 level buttons, 12 bottle images and 12 found-bottle images as children
        // of the menu, matching the counts the script indexes.
        mm.btLvl = Enumerable.Range(0, 15).Select(i => World.Add<Button>("Level" + i, mm)).ToArray();
        mm.images = Enumerable.Range(0, 12).Select(i => World.Add<Image>("Bottle" + i, mm)).ToArray();
        mm.bts = Enumerable.Range(0, 12).Select(i => World.Add<Image>("BottleFound" + i, mm)).ToArray();
        // NEWLINE marks a line break inside a letter's text, and the letter tests check that it is
        // turned into "\n".
        mm.allTextsParchemin = new[] { "Cher ami,NEWLINEla mer est grande" };
        mm.allTextsParcheminEN = new[] { "Dear friend,NEWLINEthe sea is wide" };
        mm.myAM = World.Mixer();
        // These are the components the script reads. They are added before SetActive, and the
        // single frame afterwards lets the script's start-up run.
        mm.panelTitle.AddComponent<RectTransform>();
        mm.ImageMapIslandNite.gameObject.AddComponent<RectTransform>();
        mm.SpriteForFadeSpineAndUIs.AddComponent<SpriteRenderer>();
        mm.RawImageForFade.AddComponent<RawImage>();
        mm.TextNbBottles.AddComponent<Text>();
        mm.gameObject.SetActive(true);
        World.Frames(1);
        return mm;
    }

    [Fact]
    public void FirstRunShowsTheTitleThenAClickSlidesItOutToTheMap()
    {
        World.Reset();
        var mm = Menu(firstTime: true);
        World.Seconds(2f);
        Assert.Equal(engineMM.FSM.panelTitle, mm.fsm);
        World.Click();
        World.Seconds(1.1f);
        Assert.Equal(engineMM.FSM.MapIsland, mm.fsm);
        Assert.False(mm.panelTitle.activeSelf);
        Assert.True(mm.panelMapIslandEN.activeSelf);
        // A y position above 5 shows that the title slid up and out during the 1.1 seconds after
        // the click.
        Assert.True(mm.Title.transform.position.y > 5f);
    }

    [Fact]
    public void LaterRunGoesStraightToTheFrenchMapCountsBottlesSavesLettersAndEscapeLoadsScene0()
    {
        World.Reset();
        PlayerPrefs.SetInt("PARCHEMIN0", 1);
        PlayerPrefs.SetInt("PARCHEMIN5", 1);
        var mm = Menu(firstTime: false, french: true);
        Assert.Equal(engineMM.FSM.MapIsland, mm.fsm);
        Assert.True(mm.panelMapIsland.activeSelf);
        Assert.False(mm.Title.activeSelf);
        // With PARCHEMIN0 and PARCHEMIN5 set, the count reads 2 out of 12, in French because
        // _bFrench was set.
        Assert.Equal("2/12 Bouteilles", mm.TextNbBottles.GetComponent<Text>().text);
        // The French text is saved with its NEWLINE marker still in it.
        Assert.Equal("Cher ami,NEWLINEla mer est grande", PlayerPrefs.GetString("TEXTPARCHEMIN0"));
        // Escape is pressed for one frame and released in the next, so the key-down is seen only
        // once.
        Input.SetKey(KeyCode.Escape, true);
        World.Frames(1);
        Input.SetKey(KeyCode.Escape, false);
        World.Frames(1);
        Assert.True(mm.panelLoading.activeSelf);
        Assert.Null(GameObject.Find("simpleTestFirstTime"));
        World.Seconds(1.6f);
        // The == comparison with null is true for a destroyed engine object, so this shows the
        // scene load after 1.6 seconds removed the menu.
        Assert.True(mm == null);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void LevelButtonsOpenUpToTheSavedLevelAndANegativeOneIsReset()
    {
        World.Reset();
        PlayerPrefs.SetInt("NUMLEVELACTUAL", -3);
        var mm = Menu(firstTime: false);
        // The negative saved level -3 is written back as 0, so only button 0 opens.
        Assert.Equal(0, PlayerPrefs.GetInt("NUMLEVELACTUAL"));
        Assert.True(mm.btLvl[0].interactable);
        Assert.False(mm.btLvl[1].interactable);
        // This is the English text, since the menu was built with french left false.
        Assert.Equal("0/12 Bottles", mm.TextNbBottles.GetComponent<Text>().text);

        // A second reset in the middle of the test rebuilds the menu from scratch against the new
        // saved level 4.
        World.Reset();
        PlayerPrefs.SetInt("NUMLEVELACTUAL", 4);
        mm = Menu(firstTime: false);
        // Level 4 is open and level 5 is closed, so buttons open up to and including the saved
        // level.
        Assert.True(mm.btLvl[4].interactable);
        Assert.False(mm.btLvl[5].interactable);
    }

    [Fact]
    public void SoundAndMusicOptionsAreSavedAndEaseTheMenuVolumes()
    {
        World.Reset();
        var mm = Menu(firstTime: false);
        mm.btTools();
        Assert.Equal(engineMM.FSM.Options, mm.fsm);
        Assert.True(mm.panelOptionsEN.activeSelf);
        mm.toggleSound.isOn = false;
        mm.checkSound();
        mm.toggleMusic.isOn = false;
        mm.checkMusic();
        // Turning a toggle off saves 1, so 1 means muted.
        Assert.Equal(1, PlayerPrefs.GetInt("TOGGLESOUND"));
        Assert.Equal(1, PlayerPrefs.GetInt("TOGGLEMUSIC"));
        World.Seconds(3f);
        // After 3 seconds both mixer groups have eased down close to -80.
        Assert.InRange(World.Volume(mm.myAM, "MM_FX_Volume"), -80f, -70f);
        Assert.InRange(World.Volume(mm.myAM, "MM_Music_Volume"), -80f, -70f);
        mm.toggleSound.isOn = true;
        mm.checkSound();
        // Turning the toggle back on saves 0, and 3 more seconds bring the effects volume back up
        // to between -10 and 0.
        Assert.Equal(0, PlayerPrefs.GetInt("TOGGLESOUND"));
        World.Seconds(3f);
        Assert.InRange(World.Volume(mm.myAM, "MM_FX_Volume"), -10f, 0f);
        mm.btRetourOptions();
        Assert.Equal(engineMM.FSM.MapIsland, mm.fsm);
        Assert.True(mm.panelMapIslandEN.activeSelf);
        Assert.False(mm.panelOptionsEN.activeSelf);
    }

    [Fact]
    public void BottlesShowWhatWasFoundAndTheSelectionIsClampedToTheLast()
    {
        World.Reset();
        PlayerPrefs.SetInt("PARCHEMIN2", 1);
        PlayerPrefs.SetInt("PARCHEMINSELECTED", 40);
        var mm = Menu(firstTime: false);
        mm.btBottles();
        Assert.Equal(engineMM.FSM.Bottles, mm.fsm);
        // Only bottle 2 was found, so its found image is shown and its plain image is hidden,
        // while bottle 0 shows no found image.
        Assert.True(mm.bts[2].enabled);
        Assert.False(mm.images[2].enabled);
        Assert.False(mm.bts[0].enabled);
        // The saved selection 40 is clamped to 11, the last of the 12 bottles.
        Assert.Equal(11, mm.parcheminSelected);
        Texture first = mm.RawImageForFade.GetComponent<RawImage>().texture;
        mm.btRetourBottles();
        // This passes whether the texture was never set or has since been destroyed, because the
        // engine's == treats both as null.
        Assert.True(first == null);
        Assert.True(mm.panelMapIslandEN.activeSelf);
        Assert.False(mm.panelBottles.activeSelf);
    }

    [Fact]
    public void TheSelectedFoundBottlePulses()
    {
        World.Reset();
        PlayerPrefs.SetInt("PARCHEMIN0", 1);
        var mm = Menu(firstTime: false);
        mm.btBottles();
        World.Seconds(0.1f);
        // A scale above 1 after 0.1 seconds shows that the found bottle 0, which is the selected
        // one, is pulsing.
        Assert.True(mm.bts[0].transform.localScale.x > 1f);
    }

    [Fact]
    public void ALetterIsTypedWithItsLineBreaksAClickFinishesItThenSignAndStamp()
    {
        World.Reset();
        var mm = Menu(firstTime: false);
        mm.btBottles();
        mm.btParchemin(0);
        // The heading is numbered from one, so index 0 reads "Letter N°1".
        Assert.Equal("Letter N°1", mm.textNumParcheminActual.text);
        World.Seconds(1.2f);
        // After 1.2 seconds only a few characters have been typed.
        Assert.InRange(mm.textParcheminActual.text.Length, 1, 5);
        // A click and two frames finish the typing, with NEWLINE shown as a real line break.
        World.Click();
        World.Frames(2);
        Assert.Equal("Dear friend,\nthe sea is wide", mm.textParcheminActual.text);
        Assert.False(mm.panelParcheminSign.activeSelf);
        // The signature appears 0.3 seconds later, and the seal appears 0.5 seconds after that.
        World.Seconds(0.3f);
        Assert.True(mm.panelParcheminSign.activeSelf);
        Assert.False(mm.panelParcheminSceau.activeSelf);
        World.Seconds(0.5f);
        Assert.True(mm.panelParcheminSceau.activeSelf);
        mm.btRetourParchemin();
        Assert.Equal(engineMM.FSM.Bottles, mm.fsm);
        Assert.True(mm.panelBottles.activeSelf);
        // Letter 0 is opened and then left while still typing. The exact match on letter 1 shows
        // that none of the interrupted text carries over.
        mm.allTextsParcheminEN = new[] { "Dear friend,NEWLINEthe sea is wide", "The volcano rumbles again." };
        mm.btParchemin(0);
        World.Seconds(0.5f);
        mm.btRetourParchemin();
        mm.btParchemin(1);
        World.Seconds(3.5f);
        Assert.Equal("The volcano rumbles again.", mm.textParcheminActual.text);
    }

    [Fact]
    public void ALevelLaunchShowsLoadingThenLoadsItsScene()
    {
        World.Reset();
        var mm = Menu(firstTime: false);
        NavmeshToPlatformerPoussin._nbPoussinsRef = 3;
        mm.btLoadLevel(2);
        Assert.True(mm.panelLoadingEN.activeSelf);
        Assert.False(mm.panelMapIslandEN.activeSelf);
        // Launching a level clears the static _nbPoussinsRef, which was 3, back to 0.
        Assert.Equal(0, NavmeshToPlatformerPoussin._nbPoussinsRef);
        World.Seconds(1.6f);
        // Level 2 loads build index 6 after the 1.6-second loading screen.
        Assert.Equal(6, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void CheatsSetProgressAndReloadAndLinksOpen()
    {
        World.Reset();
        var mm = Menu(firstTime: false);
        int loads = 0;
        // The counter is added after Menu has finished, so loads made while building the menu are
        // not counted.
        SceneManager.sceneLoaded += (s, m) => loads++;
        mm.cheatLvl(1);
        mm.cheatBottle(1);
        // cheatLvl(1) saves level 14. It sets STAR313 but leaves STAR114 at 0, and cheatBottle(1)
        // sets PARCHEMIN10 and PARCHEMIN11.
        Assert.Equal(14, PlayerPrefs.GetInt("NUMLEVELACTUAL"));
        Assert.Equal(1, PlayerPrefs.GetInt("STAR313"));
        Assert.Equal(0, PlayerPrefs.GetInt("STAR114"));
        Assert.Equal(1, PlayerPrefs.GetInt("PARCHEMIN10"));
        Assert.Equal(1, PlayerPrefs.GetInt("PARCHEMIN11"));
        mm.cheatLvl(2);
        // cheatLvl(2) picks a random level, so only the range 1 to 12 is checked.
        Assert.InRange(PlayerPrefs.GetInt("NUMLEVELACTUAL"), 1, 12);
        Assert.Equal(1, PlayerPrefs.GetInt("STAR10"));
        mm.cheatLvl(0);
        mm.cheatBottle(0);
        Assert.Equal(0, PlayerPrefs.GetInt("NUMLEVELACTUAL"));
        Assert.Equal(0, PlayerPrefs.GetInt("STAR10"));
        Assert.Equal(0, PlayerPrefs.GetInt("PARCHEMIN10"));
        mm.btFB();
        Assert.Contains("facebook", Application.openedURL);
        mm.btForm();
        Assert.Contains("twitter", Application.openedURL);
        World.Frames(1);
        // The stub keeps only the latest pending scene, so however many reloads the cheats
        // requested in this frame, exactly one load happens, to scene 0.
        Assert.Equal(1, loads);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        var again = Menu(firstTime: false);
        again.btTestGenerique();
        World.Frames(1);
        // btTestGenerique loads build index 17 at the end of the frame.
        Assert.Equal(17, SceneManager.GetActiveScene().buildIndex);
    }

    static descripLevel Badge(int numLevel, bool cine = false)
    {
        string[] numbers = { "0", "04", "06", "11", "13" };
        // The slots are Bouteille, lanterne, Light, E0 and Numero, so Numero has index 4. The
        // skins are Off, Encours, 1, 2 and 3, and the animation is Idle.
        SkeletonData data = World.Skeleton(new[] { "Bouteille", "lanterne", "Light", "E0", "Numero" },
                                           new[] { "Off", "Encours", "1", "2", "3" }, "Idle");
        // Each number is added as an attachment in the default skin on slot 4, which is Numero.
        foreach (string n in numbers) data.defaultSkin.AddAttachment(4, n, new RegionAttachment(n));
        var badge = World.Add<descripLevel>("Badge" + numLevel);
        badge.gameObject.AddComponent<SkeletonAnimation>().skeletonData = data;
        badge.numLevel = numLevel;
        badge.bCine = cine;
        badge.gameObject.SetActive(true);
        return badge;
    }

    static string Shown(descripLevel badge, string slot) =>
        badge.GetComponent<SkeletonAnimation>().skeleton.FindSlot(slot).Attachment?.Name;

    [Fact]
    public void BadgesTakeSkinSlotsAndNumberFromSavedProgress()
    {
        World.Reset();
        PlayerPrefs.SetInt("NUMLEVELACTUAL", 10);
        PlayerPrefs.SetInt("STAR13", 1);
        PlayerPrefs.SetInt("STAR33", 1);
        PlayerPrefs.SetInt("PARCHEMIN3", 1);
        PlayerPrefs.SetInt("PARCHEMIN5", 1);
        PlayerPrefs.SetInt("PARCHEMIN8", 1);
        descripLevel three = Badge(3), five = Badge(5), ten = Badge(10), twelve = Badge(12), cine = Badge(11, cine: true);
        World.Frames(1);
        var skeleton = three.GetComponent<SkeletonAnimation>().skeleton;
        Assert.Equal("3", skeleton.Skin.Name);
        // The number shown is the level plus one, padded to two digits. For example, level 3 shows
        // "04", 5 shows "06", 10 shows "11" and 12 shows "13".
        Assert.Equal("04", Shown(three, "Numero"));
        Assert.Null(Shown(three, "Bouteille"));
        Assert.Null(Shown(three, "lanterne"));
        Assert.Equal("Idle", three.GetComponent<SkeletonAnimation>().AnimationName);

        Assert.Equal("Encours", five.GetComponent<SkeletonAnimation>().skeleton.Skin.Name);
        Assert.Equal("Bouteille", Shown(five, "Bouteille"));
        Assert.Equal("06", Shown(five, "Numero"));

        Assert.Null(Shown(ten, "Bouteille"));
        Assert.Equal("lanterne", Shown(ten, "lanterne"));
        Assert.Equal("11", Shown(ten, "Numero"));

        // Level 12 is above the saved level 10, so it shows the Off skin and nothing on E0.
        Assert.Equal("Off", twelve.GetComponent<SkeletonAnimation>().skeleton.Skin.Name);
        Assert.Null(Shown(twelve, "E0"));
        Assert.Equal("13", Shown(twelve, "Numero"));

        // The cinematic badge shows Off and "0" instead of its level's number.
        Assert.Equal("Off", cine.GetComponent<SkeletonAnimation>().skeleton.Skin.Name);
        Assert.Equal("0", Shown(cine, "Numero"));
        Assert.Null(Shown(cine, "Bouteille"));
    }
}
