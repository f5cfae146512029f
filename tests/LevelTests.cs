/*
 * Drives a whole level through the World helpers and asserts on what the level's scripts leave
 * behind: static FSM fields, PlayerPrefs keys, mixer volumes, animator flags, camera values and
 * the active build index. Each test first calls World.Reset, because the scripts share static
 * state such as EngineJackBarau._fsm, Pause._bPaused and the chick counters, and then builds a
 * level with World.Level, build index 5 unless one is given. Time only moves when World.Frames or
 * World.Seconds is called, in frames of 0.02 s, so every timed check depends on the total of the
 * calls before it. Private Pause fields are read and written through reflection.
 */
using System.Reflection;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelTests
{
    [Fact]
    public void LevelFadesInEasesTheVolumesAndWithNoChickLeftLosesToScene4()
    {
        World.Reset();
        var (jack, engine) = World.Level();
        // The test sends this cutscene no trigger; with no chick trailing behind the hero, the
        // checks below expect the level itself to go into a cinematic once the fade ends.
        Cinematic lose = World.Cutscene(Cinematic.CinematicType.EndLoose, jack.gameObject, "Non", "No");
        World.Frames(1);
        Assert.Equal(EngineJackBarau.FSM.FadeIn, EngineJackBarau._fsm);
        // -80 dB is the lowest AudioMixer level, so the music is expected to start silent and be
        // raised during the fade.
        Assert.Equal(-80f, World.Volume(engine.myAM, "MM_Music_Volume"));
        // 1.1 s is 55 frames of 0.02 s, which takes the level past its fade-in.
        World.Seconds(1.1f);
        Assert.Equal(0f, engine.splash.color.a);
        Assert.Equal(EngineJackBarau.FSM.InCinematic, EngineJackBarau._fsm);
        Assert.Equal(JackBarauController.FSM.InCinematic, JackBarauController._fsm);
        Assert.True(jack.GetComponent<Animator>().GetBool(JackBarauController.BlablaStateBool));
        World.Seconds(2f);
        // After 3.1 s in all, the FX volume is expected partway up, between -30 and -1 dB, rather
        // than at either end.
        Assert.InRange(World.Volume(engine.myAM, "IG_FXTOT_Volume"), -30f, -1f);
        World.Seconds(4f);
        // 7.1 s in all is enough for the loss path to load build index 4 and to store 5, the
        // level's own index, as FromScene.
        Assert.Equal(4, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(5, PlayerPrefs.GetInt("FromScene"));
    }

    [Fact]
    public void ReplayAndMenuButtonsActOnlyWhilePaused()
    {
        World.Reset();
        PlayerPrefs.SetInt("TOGGLESOUND", 1);
        var (_, engine) = World.Level(7);
        World.Seconds(1.1f);
        // While the game is not paused, both buttons are expected to do nothing, so the FSM stays
        // InGame.
        engine.btReplay();
        engine.btMM();
        Assert.Equal(EngineJackBarau.FSM.InGame, EngineJackBarau._fsm);
        // The pause state is set by hand so the test can check that btReplay resets the paused
        // flag, the time scale and the chick counter.
        Pause._bPaused = true;
        Time.timeScale = 0f;
        NavmeshToPlatformerPoussin._nbPoussinsRef = 2;
        engine.btReplay();
        Assert.Equal(EngineJackBarau.FSM.FadeOut, EngineJackBarau._fsm);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Pause._bPaused);
        Assert.Equal(0, NavmeshToPlatformerPoussin._nbPoussinsRef);
        World.Frames(1);
        // One frame after Replay, the FX volume is expected to be cut to -80 dB while the FadeOut
        // runs.
        Assert.Equal(-80f, World.Volume(engine.myAM, "IG_FXTOT_Volume"));
        World.Seconds(1.1f);
        // Replay reloads the same index, 7, once the 1.1 s fade is over.
        Assert.Equal(7, SceneManager.GetActiveScene().buildIndex);

        (_, engine) = World.Level(7);
        World.Seconds(1.1f);
        // Only the flag is set here, and Time.timeScale stays at 1, so the fade still runs.
        Pause._bPaused = true;
        engine.btMM();
        World.Seconds(1.1f);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void TheHeroFliesTowardTheTouchLandsFlipsZoomsAndShowsItsLevel()
    {
        World.Reset();
        // For build index 6 the test expects the NumLevel text to read "Level 2".
        var (jack, _) = World.Level(6);
        var controller = jack.GetComponent<CharacterController>();
        var animator = jack.GetComponent<Animator>();
        World.Seconds(1.1f);
        Assert.Equal("Level 2", GameObject.Find("NumLevel").GetComponent<Text>().text);
        // World.Level starts the camera at size 10; after the fade it is expected to sit near
        // jack.camMinOrthoSize, which is 8.
        Assert.InRange(Camera.main.orthographicSize, 8f, 8.1f);

        float y = jack.transform.position.y;
        // A touch at 90% of the width and mid height should drive the hero right. At walkSpeed 4,
        // 0.5 s should move it about 4 × 0.5 = 2 units from x 0.
        Input.mousePosition = new Vector3(0.9f * Screen.width, 0.5f * Screen.height, 0f);
        Input.SetMouseButton(0, true);
        World.Seconds(0.5f);
        Assert.Equal(2f, jack.transform.position.x, 1);
        Assert.True(jack.transform.position.y > y + 3f);
        Assert.True(animator.GetBool("TriggerFlip"));
        // The trigger is cleared so that the next frame only checks the skeleton flip it caused.
        animator.ResetTrigger("TriggerFlip");
        World.Frames(1);
        Assert.True(jack.skelAnim.skeleton.FlipX);

        // Releasing the touch should start the fall. Gravity 20 should bring the hero below its
        // start height within 1 s.
        Input.SetMouseButton(0, false);
        World.Frames(1);
        Assert.True(animator.GetBool("TriggerFall"));
        World.Seconds(1f);
        Assert.True(jack.transform.position.y < y);
        // Grounding is simulated by setting the flag directly, and the next frame should raise the
        // landing trigger.
        controller.isGrounded = true;
        World.Frames(1);
        Assert.True(animator.GetBool("TriggerLand"));
        Assert.Equal(0f, jack.transform.localPosition.z);
    }

    [Fact]
    public void TouchWidthGivesTheDirectionAndAHeightAboveTheScreenIsClamped()
    {
        World.Reset();
        var (jack, _) = World.Level();
        // The hero is grounded from the start, so the touch height gives no lift.
        jack.GetComponent<CharacterController>().isGrounded = true;
        World.Seconds(1.1f);
        Input.SetMouseButton(0, true);
        // A touch at the exact horizontal centre is expected to give no direction: x does not
        // change between frames.
        Input.mousePosition = new Vector3(0.5f * Screen.width, 0f, 0f);
        World.Frames(2);
        float x = jack.transform.position.x;
        World.Frames(1);
        Assert.Equal(x, jack.transform.position.x);

        // At 75% of the width the hero should move right. One 0.02 s frame at walkSpeed 4 is 0.08
        // units. A touch three screens high is expected to be clamped to Screen.height, which
        // makes the height ratio 1.
        Input.mousePosition = new Vector3(0.75f * Screen.width, 3f * Screen.height, 0f);
        World.Frames(1);
        Assert.Equal(x + 4f * 0.02f, jack.transform.position.x, 4);
        Assert.Equal(Screen.height, jack.posTouch.y);
        Assert.Equal(1f, jack.percentTouchHeight);
    }

    [Fact]
    public void TheScoreCountsTheTrailInEnglishAndFrench()
    {
        World.Reset();
        var (jack, _) = World.Level();
        // The reference count of 3 is the denominator shown in the score text.
        NavmeshToPlatformerPoussin._nbPoussinsRef = 3;
        // World.Trail links hero → trail[0] → trail[1] through tPlatformIsFollowingMyTail. Cutting
        // a link shortens the counted chain from that point on.
        var trail = World.Trail(jack, 2);
        jack.tPlatformIsFollowingMyTail = null;
        World.Frames(2);
        // 0 and 1 take the singular "petrel"; from 2 the label is plural.
        Assert.Equal("0 / 3 petrel", World.Score.text);
        jack.tPlatformIsFollowingMyTail = trail[0].transform;
        trail[0].tPlatformIsFollowingMyTail = null;
        World.Frames(2);
        Assert.Equal("1 / 3 petrel", World.Score.text);
        trail[0].tPlatformIsFollowingMyTail = trail[1].transform;
        World.Frames(2);
        Assert.Equal("2 / 3 petrels", World.Score.text);
        simpleTestFirstTime._bFrench = true;
        // Pointing the last chick back at the first forms a cycle. The test expects the count to
        // stop at 2 rather than go round the loop.
        trail[1].tPlatformIsFollowingMyTail = trail[0].transform;
        World.Frames(2);
        Assert.Equal(2, JackBarauController._nbPoussins);
        trail[0].tPlatformIsFollowingMyTail = null;
        World.Frames(2);
        // With _bFrench set, the label switches to the accented French word, with the same
        // singular and plural rule.
        Assert.Equal("1 / 3 pétrel", World.Score.text);
        jack.tPlatformIsFollowingMyTail = null;
        World.Frames(2);
        Assert.Equal("0 / 3 pétrel", World.Score.text);
        jack.tPlatformIsFollowingMyTail = trail[0].transform;
        trail[0].tPlatformIsFollowingMyTail = trail[1].transform;
        trail[1].tPlatformIsFollowingMyTail = null;
        World.Frames(2);
        Assert.Equal("2 / 3 pétrels", World.Score.text);
    }

    [Fact]
    public void AWalkingRatKnocksTheHeroAwayAndAnIdleOneDoesNot()
    {
        World.Reset();
        var (jack, _) = World.Level();
        // The rat starts at x 0 and patrols between -50 and 50 at speed 1.
        moveRat rat = World.Enemy<moveRat>("Ratelot", -50f, 50f, 1f);
        World.Seconds(1.1f);
        // Placed just left of the hero, an idle rat is expected to leave lapsNextPush at 0, so no
        // push happens.
        rat.fsm = moveRat.FSM.Idle;
        rat.transform.position = new Vector3(-0.1f, 0f, 0f);
        World.Enter(jack, rat);
        Assert.Equal(0f, jack.lapsNextPush);
        rat.fsm = moveRat.FSM.Walk;
        float x = jack.transform.position.x;
        // A walking rat is expected to set the push vector's x to 0.5, switch to Catch and play
        // the hit trigger. Over 0.2 s the hero should be pushed more than 0.8 units right.
        World.Enter(jack, rat);
        Assert.Equal(0.5f, jack.v3RatJack.x);
        Assert.Equal(moveRat.FSM.Catch, rat.fsm);
        Assert.True(jack.GetComponent<Animator>().GetBool("TriggerHit"));
        World.Seconds(0.2f);
        Assert.True(jack.transform.position.x > x + 0.8f);
    }

    [Fact]
    public void ABottleIsSavedOnceAndShownAfterASecondAndAHalf()
    {
        World.Reset();
        var (jack, _) = World.Level();
        // Fill gives the bottle its wired child objects. Animator and SpriteRenderer are added by
        // hand because Fill does not create them.
        var bottle = World.Fill(World.Add<bottleCatch>("Bottle"));
        bottle.gameObject.AddComponent<Animator>();
        bottle.gameObject.AddComponent<SpriteRenderer>();
        bottle.numBottle = 4;
        bottle.gameObject.SetActive(true);
        World.Frames(1);
        // The bottle receives the hero's collider, as the physics would deliver it. It is expected
        // to store PARCHEMIN4 = 1, select bottle 4 and draw at sorting order 120.
        World.Enter(bottle, jack);
        Assert.Equal(1, PlayerPrefs.GetInt("PARCHEMIN4"));
        Assert.Equal(4, PlayerPrefs.GetInt("PARCHEMINSELECTED"));
        Assert.Equal(120, bottle.GetComponent<Renderer>().sortingOrder);
        // The found-bottle image is expected to stay hidden at 1.4 s and to be shown by 1.6 s.
        World.Seconds(1.4f);
        Assert.False(JackBarauController._bottleFound.gameObject.activeSelf);
        World.Seconds(0.2f);
        Assert.True(JackBarauController._bottleFound.gameObject.activeSelf);
        // A second pickup must leave the selection alone. The value 9 shows that nothing was
        // written again.
        PlayerPrefs.SetInt("PARCHEMINSELECTED", 9);
        World.Enter(bottle, jack);
        Assert.Equal(9, PlayerPrefs.GetInt("PARCHEMINSELECTED"));
    }

    [Fact]
    public void ANormalCutsceneTypesFollowsTheSpeakerCanBeSkippedAndHandsBackToPlay()
    {
        World.Reset();
        var (jack, _) = World.Level();
        var turtle = World.Obj("Turtle");
        var turtleAnimator = turtle.AddComponent<Animator>();
        turtle.SetActive(true);
        // World.Cutscene takes the first half of the strings as French lines and the second half
        // as English lines, so this cutscene has two lines.
        Cinematic cine = World.Cutscene(Cinematic.CinematicType.Normal, turtle, "Bonjour", "Salut toi", "Hello", "Hi you");
        World.Seconds(1.1f);
        World.Enter(cine, jack);
        World.Seconds(0.2f);
        Assert.Equal(EngineJackBarau.FSM.InCinematic, EngineJackBarau._fsm);
        // English is the default after World.Reset. 0.2 s after the trigger, the first line is
        // expected to be typed only partly, starting with "He".
        Assert.Equal("He", cine.textDialog.text.Substring(0, 2));
        Assert.Equal("(Skip the cinematic)", cine.textSkip.text);
        Assert.True(turtleAnimator.GetBool(Cinematic.Blabla1StateTrigger));
        // While the turtle speaks, the constrained camera is expected to follow it.
        Assert.Same(turtle.transform, Camera.main.GetComponent<ConstrainedCamera>().target);
        World.Seconds(0.6f);
        // Halfway through the black fade, alpha is expected between 0.3 and 0.7, and the first
        // line is fully typed.
        Assert.InRange(cine.imgblk.color.a, 0.3f, 0.7f);
        Assert.Equal("Hello", cine.textDialog.text);
        // Skipping is expected to close the cutscene within 2 s: it deactivates, the camera goes
        // back to the hero's head target, the black image clears and the first-cinematic flag is
        // set.
        cine.skip();
        World.Seconds(2f);
        Assert.False(cine.gameObject.activeSelf);
        Assert.Equal("tHeadTargetForCam", Camera.main.GetComponent<ConstrainedCamera>().target.name);
        Assert.Equal(0f, cine.imgblk.color.a);
        Assert.True(engineMM._bFirstCinematicEnded);
        // Control returns to play only a couple of frames after the cutscene has ended.
        World.Frames(2);
        Assert.Equal(EngineJackBarau.FSM.InGame, EngineJackBarau._fsm);
        Assert.Equal(JackBarauController.FSM.InGame, JackBarauController._fsm);
    }

    [Fact]
    public void LinesAreTypedInFrench()
    {
        World.Reset();
        var (jack, _) = World.Level();
        // The language flag is set before the cutscene is built and triggered.
        simpleTestFirstTime._bFrench = true;
        Cinematic cine = World.Cutscene(Cinematic.CinematicType.Scenar, jack.gameObject, "Bonjour", "Salut", "Hello", "Hi");
        // The second line has no speaker. Typing is still expected to move on to "Salut".
        cine.persoList[1] = null;
        World.Seconds(1.1f);
        World.Enter(cine, jack);
        World.Seconds(1f);
        Assert.Equal("Bonjour", cine.textDialog.text);
        Assert.Equal("(Passer la cinématique)", cine.textSkip.text);
        World.Seconds(1f);
        Assert.Equal("Salut", cine.textDialog.text);
    }

    [Fact]
    public void ALossCutsceneIsOffWhileChicksAreLeft()
    {
        World.Reset();
        var (jack, _) = World.Level();
        // One chick is left trailing behind the hero, so losing is not yet possible.
        NavmeshToPlatformerPoussin._nbPoussinsRef = 1;
        World.Trail(jack, 1);
        Cinematic lose = World.Cutscene(Cinematic.CinematicType.EndLoose, jack.gameObject, "Non", "No");
        World.Seconds(1.1f);
        // Entering while a chick is left is expected to disable the cutscene and its skip text,
        // start no dialog and leave the game running.
        World.Enter(lose, jack);
        Assert.False(lose.enabled);
        Assert.False(lose.textSkip.enabled);
        Assert.False(lose.bDialogTriggered);
        Assert.Equal(EngineJackBarau.FSM.InGame, EngineJackBarau._fsm);
        // Cutting the trail gives one frame for the chick count to reach 0 before the second
        // entry.
        jack.tPlatformIsFollowingMyTail = null;
        World.Frames(1);
        World.Enter(lose, jack);
        World.Seconds(6f);
        Assert.Equal(4, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void AWinCannotBeSkippedAndEndsTheLevelWithItsStatsToTheNextScene()
    {
        World.Reset();
        var (jack, _) = World.Level();
        // Three chicks at start, two of them trailing behind the hero, so the win records 2 saved.
        NavmeshToPlatformerPoussin._nbPoussinsAtStart = NavmeshToPlatformerPoussin._nbPoussinsRef = 3;
        World.Trail(jack, 2);
        Cinematic win = World.Cutscene(Cinematic.CinematicType.EndWin, jack.gameObject, "Oui", "Yes");
        World.Seconds(1.1f);
        World.Enter(win, jack);
        // Win cutscenes ignore skip, so bEndingDialog stays false.
        win.skip();
        Assert.False(win.bEndingDialog);
        World.Seconds(5.5f);
        // The stats are expected in PlayerPrefs for the results scene: start count, saved count,
        // FromScene 5, no bottle, and build index 6 loaded.
        Assert.Equal(3, PlayerPrefs.GetInt("NbPoussinAtStart"));
        Assert.Equal(2, PlayerPrefs.GetInt("NbPoussinSaved"));
        Assert.Equal(5, PlayerPrefs.GetInt("FromScene"));
        Assert.Equal(0, PlayerPrefs.GetInt("bottleFound"));
        Assert.Equal(6, SceneManager.GetActiveScene().buildIndex);
    }

    [Theory]
    [InlineData(5, 6)]
    [InlineData(3, 3)]
    public void ACutsceneOfLevel5RaisesTheSavedLevelOnlyWhenItMatches(int saved, int expected)
    {
        World.Reset();
        // Level index 10 is used, and the test expects index 11 to load next.
        var (jack, _) = World.Level(10);
        PlayerPrefs.SetInt("NUMLEVELACTUAL", saved);
        Cinematic cine = World.Cutscene(Cinematic.CinematicType.Normal, jack.gameObject, "Oui", "Yes");
        // With bLevel5_10_15 set, the stored level is expected to go from 5 to 6, while a stored 3
        // stays 3.
        cine.bLevel5_10_15 = true;
        World.Seconds(1.1f);
        World.Enter(cine, jack);
        World.Seconds(5.5f);
        Assert.Equal(expected, PlayerPrefs.GetInt("NUMLEVELACTUAL"));
        Assert.Equal(11, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void TheSafeZoneShowsTheTurtleWidensTheBoundsAndZoomsIn()
    {
        World.Reset();
        var (jack, _) = World.Level();
        // A cutscene with no strings has no lines; it only supplies the black bars.
        World.Cutscene(Cinematic.CinematicType.Normal, jack.gameObject);
        var zone = World.Fill(World.Add<SafeZone>("SafeZone"));
        zone.gameObject.SetActive(true);
        World.Seconds(1.1f);
        Assert.False(zone.Turtle.activeSelf);
        var ccam = Camera.main.GetComponent<ConstrainedCamera>();
        // Entering the zone is expected to show the turtle, widen the camera bounds from
        // World.Level's ±100 to ±110 and put the engine into a cinematic.
        World.Enter(zone, jack);
        Assert.True(zone.Turtle.activeSelf);
        Assert.Equal(110f, ccam.max.x);
        Assert.Equal(-110f, ccam.min.y);
        Assert.Equal(EngineJackBarau.FSM.InCinematic, EngineJackBarau._fsm);
        World.Seconds(1.5f);
        // The upper black bar is expected to be fully opaque 1.5 s later. After 8 more seconds the
        // camera should have zoomed in to about size 5.
        Assert.Equal(1f, GameObject.Find("ImageBlackForCinematic_Up").GetComponent<Image>().color.a);
        World.Seconds(8f);
        Assert.InRange(Camera.main.orthographicSize, 5f, 5.2f);
    }

    [Fact]
    public void TheCameraFollowsWithinItsBoundsAndZonesSetItsSize()
    {
        World.Reset();
        // This test builds only the camera, hero, gem and zone, with no level.
        Camera cam = World.MainCamera();
        var ccam = cam.gameObject.AddComponent<ConstrainedCamera>();
        var hero = World.Obj("JackPlatform");
        var gem = World.Add<Emeraude>("Emeraude");
        var zone = World.Add<camZone>("CamZone");
        // The hero at x 50 is outside the ±10 bounds. The camera is expected to stop at x 10,
        // follow y to 2 and keep z at -10.
        hero.transform.position = new Vector3(50f, 2f, 0f);
        ccam.target = hero.transform;
        ccam.min = new Vector3(-10f, -10f, -10f);
        ccam.max = new Vector3(10f, 10f, -10f);
        foreach (var go in new[] { hero, gem.gameObject, zone.gameObject }) go.SetActive(true);
        World.Seconds(3f);
        Assert.Equal(new Vector3(10f, 2f, -10f), cam.transform.position);
        // A new SphereCollider on the hero stands in for the overlap. Inside the zone the size is
        // expected to reach 15 within 6 s.
        zone.gameObject.SendMessage("OnTriggerEnter", hero.AddComponent<SphereCollider>());
        World.Seconds(6f);
        Assert.Equal(15f, cam.orthographicSize, 0);
        // Leaving the zone is expected to set the target size back to 10 at once.
        zone.gameObject.SendMessage("OnTriggerExit", hero.GetComponent<SphereCollider>());
        Assert.Equal(10f, ccam.targetOrthoSize);
        Assert.Equal(0f, gem.transform.position.x);
        // With the gem as the target and the hero as the second target, the camera y is expected
        // near 1. That lies halfway between the gem at y 0 and the hero at y 2.
        ccam.target = gem.transform;
        ccam.targetBis = hero.transform;
        World.Seconds(2f);
        // The gem is expected to move about one unit per second along its own x axis. Turned 90°
        // about z, it should then move up, to y about 1 after 1 s.
        Assert.Equal(2f, gem.transform.position.x, 1);
        Assert.Equal(1f, cam.transform.position.y, 1);
        gem.transform.eulerAngles = new Vector3(0f, 0f, 90f);
        World.Seconds(1f);
        Assert.Equal(1f, gem.transform.position.y, 1);
    }

    [Fact]
    public void TheSmoothCameraCentresItsTargetAndEscapeQuits()
    {
        World.Reset();
        var smooth = World.Add<SmoothCamera2D>("Camera");
        Camera cam = smooth.gameObject.AddComponent<Camera>();
        smooth.target = World.Obj("Target").transform;
        smooth.target.position = new Vector3(4f, 3f, 0f);
        smooth.gameObject.SetActive(true);
        World.Seconds(2f);
        // The smooth camera is expected to keep the screen awake and centre its target, at
        // viewport (0.5, 0.5), within 2 s.
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        Assert.Equal(new Vector3(0.5f, 0.5f, 0f), cam.WorldToViewportPoint(smooth.target.position));
        // Holding Escape for one frame is expected to call Application.Quit.
        Input.SetKey(KeyCode.Escape, true);
        World.Frames(1);
        Assert.True(Application.quitCalled);
    }

    /// <summary>
    /// GameObject.Find sees only active objects, so the ButtonPause root is made active before the
    /// Pause script starts. pausePanel is private and is set through reflection.
    /// </summary>
    static Pause PauseMenu()
    {
        var pause = World.Fill(World.Add<Pause>("Pause"));
        typeof(Pause).GetField("pausePanel", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(pause, World.Obj("PausePanel", pause));
        World.Obj("ButtonPause").SetActive(true);
        pause.gameObject.SetActive(true);
        return pause;
    }

    [Fact]
    public void EscapeTogglesThePauseAndTheButtonShowsAfterTheFirstCutsceneInGameOnly()
    {
        World.Reset();
        World.Level();
        Pause pause = PauseMenu();
        var panel = pause.transform.Find("PausePanel").gameObject;
        // The private pauseBt field is read after one frame, once the Pause script has set it.
        World.Frames(1);
        var button = (GameObject)typeof(Pause).GetField("pauseBt", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pause);
        World.Seconds(1.1f);
        // Before the first cutscene has ended, the pause button is expected to stay hidden;
        // setting the flag shows it on the next frame.
        Assert.False(button.activeSelf);
        engineMM._bFirstCinematicEnded = true;
        World.Frames(1);
        Assert.True(button.activeSelf);
        // Escape is expected to pause: time scale 0, panel shown, button hidden.
        Input.SetKey(KeyCode.Escape, true);
        World.Frames(1);
        Assert.True(Pause._bPaused);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(panel.activeSelf);
        Assert.False(button.activeSelf);
        // Escape is released for one frame so that the next press counts as a new one and resumes
        // the game.
        Input.SetKey(KeyCode.Escape, false);
        World.Frames(1);
        Input.SetKey(KeyCode.Escape, true);
        World.Frames(1);
        Assert.False(Pause._bPaused);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(panel.activeSelf);
        // During a cinematic the button is expected to be hidden again.
        EngineJackBarau._fsm = EngineJackBarau.FSM.InCinematic;
        World.Frames(1);
        Assert.False(button.activeSelf);
    }

    [Fact]
    public void PausingTwiceIsIgnored()
    {
        World.Reset();
        World.Level();
        Pause pause = PauseMenu();
        World.Frames(1);
        // The click sound is stopped between the two calls, so a second PauseGame that played it
        // again would fail the isPlaying check.
        pause.PauseGame();
        pause.AudioMM_BtClick.Stop();
        pause.PauseGame();
        Assert.False(pause.AudioMM_BtClick.isPlaying);
        pause.ResumeGame();
        Assert.False(Pause._bPaused);
        Assert.Equal(1f, Time.timeScale);
    }
}
