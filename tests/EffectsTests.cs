/*
 * Checks small visual and helper behaviours, one per test: a torch swinging between two rotations,
 * a blur value growing on a material, a render resolution lowering over time, a screen-sized
 * render texture image, the frame-rate label, and an anchor sampling positions. The rest cover
 * Spine-driven animator state behaviours. Animated builds a Spine object with the given animations
 * and returns its Animator, so that state behaviours can be entered directly, and Track reads what
 * plays on track 0.
 */
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EffectsTests
{
    [Fact]
    public void TorchSwingsToT2InOneSecondAndBack()
    {
        World.Reset();
        var t1 = World.Obj("t1").transform;
        var t2 = World.Obj("t2").transform;
        // t1 and t2 sit at -30° and 30° about z.
        t1.rotation = Quaternion.Euler(0f, 0f, -30f);
        t2.rotation = Quaternion.Euler(0f, 0f, 30f);
        var torch = World.Add<torch>("Torch");
        torch.t1 = t1;
        torch.t2 = t2;
        torch.gameObject.SetActive(true);

        // In 1 s at speed 1 the torch reaches about 30°; one more second reverses dir to -1 and
        // brings it back near -30°, which eulerAngles reads as about 330°.
        World.Seconds(1f);
        Assert.Equal(1f, torch.speed);
        Assert.InRange(torch.transform.eulerAngles.z, 29f, 30.01f);
        World.Seconds(1f);
        Assert.Equal(-1f, torch.dir);
        Assert.InRange(torch.transform.eulerAngles.z, 329.9f, 332f);
    }

    [Fact]
    public void BlurGrowsOnTheMaterialUpTo20AndShowsItsValue()
    {
        World.Reset();
        var blur = World.Add<BlurControl>("BlurPlane");
        var material = blur.gameObject.AddComponent<MeshRenderer>().material;
        blur.gameObject.SetActive(true);
        // Ten frames with 1 as the second argument give a blur of 1, also drawn once as a GUI
        // label; 200 more frames cap it at 20.
        World.Frames(10, 1f);
        Assert.Equal(1f, material.GetFloat("_blurSizeXY"), 3);
        Assert.Contains("Current value: 1", GUI.drawn.Single());
        World.Frames(200, 1f);
        Assert.Equal(20f, material.GetFloat("_blurSizeXY"));
    }

    [Fact]
    public void BlurringLowersTheResolutionOverFiveSeconds()
    {
        World.Reset();
        var blurring = World.Add<blurring>("Blurring");
        blurring.gameObject.AddComponent<MeshRenderer>();
        blurring.gameObject.SetActive(true);
        // Expects 1408 x 792 after five half-step frames, and 256 x 144 after ten more, where it
        // stops lowering.
        World.Frames(5, 0.5f);
        Assert.Equal(1408f, blurring.ResoCalc.x, 1);
        Assert.Equal(792f, blurring.ResoCalc.y, 1);
        World.Frames(10, 0.5f);
        Assert.Equal(new Vector2(256f, 144f), blurring.ResoCalc);
    }

    [Fact]
    public void TheRenderTextureImageShowsAScreenSizedCapture()
    {
        World.Reset();
        Camera cam = World.MainCamera();
        var capture = World.Add<imageRenderTexture>("Capture");
        var raw = capture.gameObject.AddComponent<RawImage>();
        capture.gameObject.SetActive(true);
        // Activation creates a screen-sized image shown by the RawImage, scales the object to the
        // screen, and leaves both the camera and rt without a render texture.
        Assert.Same(capture.image, raw.texture);
        Assert.Equal(Screen.width, capture.image.width);
        Assert.Equal(new Vector3(Screen.width, Screen.height, 0f), capture.transform.localScale);
        Assert.Null(cam.targetTexture);
        Assert.True(capture.rt == null);
    }

    [Fact]
    public void TheFrameRateIsDrawnUnlessPaused()
    {
        World.Reset();
        World.Add<FPSDisplay>("FPS").gameObject.SetActive(true);
        // After 200 frames the label reads 50.00, and while Pause._bPaused is set nothing is
        // drawn.
        World.Frames(200);
        Assert.Equal("50.00", GUI.drawn.Single());
        Pause._bPaused = true;
        World.Frames(1);
        Assert.Empty(GUI.drawn);
    }

    [Fact]
    public void TheAnchorKeepsItsFirstSamplesThenOnlyMovesOfAboutAThird()
    {
        World.Reset();
        var anchor = World.Add<Anchor>("Anchor");
        anchor.gameObject.SetActive(true);
        // Twenty frames of 0.12 fill the first samples up to id 4 and set bInit; a later move to x
        // = 0.3 is not recorded, while 0.33 is, as ghost[5].
        World.Frames(20, 0.12f);
        Assert.Equal(4, anchor.id);
        Assert.True(anchor.bInit);
        anchor.transform.position = new Vector3(0.3f, 0f, 0f);
        World.Frames(2, 0.12f);
        Assert.Equal(4, anchor.id);
        anchor.transform.position = new Vector3(0.33f, 0f, 0f);
        World.Frames(2, 0.12f);
        Assert.Equal(5, anchor.id);
        Assert.Equal(new Vector3(0.33f, 0f, 0f), anchor.ghost[5]);
    }

    static Animator Animated(params string[] animations)
    {
        var go = World.Obj("Spine");
        go.AddComponent<SkeletonAnimation>().skeletonData = World.Skeleton(new string[0], new string[0], animations);
        go.SetActive(true);
        return go.AddComponent<Animator>();
    }

    static Spine.TrackEntry Track(Animator a) => a.GetComponent<SkeletonAnimation>().state.GetCurrent(0);

    [Fact]
    public void AStatePlaysItsAnimationOnTrack0AndItsFlipOnExitToggles()
    {
        World.Reset();
        Animator animator = Animated("Walk", "Fly");
        var state = new mySpineAnimation { animationName = "Walk", bLoop = true, FlipXInTheEnd = true };
        // Entering plays the named animation on track 0 with bLoop as its loop flag; each exit
        // with FlipXInTheEnd toggles FlipX, so two exits undo each other.
        state.OnStateEnter(animator, default, 0);
        Assert.Equal("Walk", Track(animator).animation.name);
        Assert.True(Track(animator).Loop);
        var skeleton = animator.GetComponent<SkeletonAnimation>().skeleton;
        state.OnStateExit(animator, default, 0);
        Assert.True(skeleton.FlipX);
        state.OnStateExit(animator, default, 0);
        Assert.False(skeleton.FlipX);
        // The hero variant leaves Loop false when bLoop is not set.
        var jack = new mySpineAnimationJack { animationName = "Fly" };
        jack.OnStateEnter(animator, default, 0);
        Assert.Equal("Fly", Track(animator).animation.name);
        Assert.False(Track(animator).Loop);
    }

    [Fact]
    public void ARandomStateNeverRepeatsItsLastPickAndPlaysALoneNameAlways()
    {
        World.Reset();
        Animator animator = Animated("Idle", "Idle2");
        var two = new mySpineAnimationRandom { animationName = new[] { "Idle", "Idle2" } };
        string last = null;
        // With two names each entry picks a different one from the last; with one name it plays
        // that name every time.
        for (int i = 0; i < 10; i++)
        {
            two.OnStateEnter(animator, default, 0);
            Assert.NotEqual(last, Track(animator).animation.name);
            last = Track(animator).animation.name;
        }
        var one = new mySpineAnimationRandom { animationName = new[] { "Idle2" } };
        one.OnStateEnter(animator, default, 0);
        one.OnStateEnter(animator, default, 0);
        Assert.Equal("Idle2", Track(animator).animation.name);
    }

    [Fact]
    public void RandomIdlesLeaveOnlyTheChosenTriggerSet()
    {
        World.Reset();
        Animator animator = Animated();
        var idles = new mySpineAnimationRandomIdles();
        string[] triggers = { "TriggerIdle", "TriggerIdle2", "TriggerIdle3" };
        // Thirty entries each leave exactly one of the three idle triggers set.
        for (int i = 0; i < 30; i++)
        {
            idles.OnStateEnter(animator, default, 0);
            Assert.Single(triggers, animator.GetBool);
        }
    }

    [Fact]
    public void ARandomSpeedStatePlaysAtThreeQuartersToFiveQuartersSpeed()
    {
        World.Reset();
        Animator animator = Animated("Walk");
        new mySpineAnimationRndSpeed { animationName = "Walk", bLoop = true }.OnStateEnter(animator, default, 0);
        Assert.Equal("Walk", Track(animator).animation.name);
        // The timeScale must land between 0.75 and 1.25.
        Assert.InRange(animator.GetComponent<SkeletonAnimation>().timeScale, 0.75f, 1.25f);
    }
}
