/*
 * Exercises the petrel chick behaviour in a simulated scene. Chicks built by Chick sit on a
 * navmesh point and are caught by the hero's light sphere or by lamps. Caught chicks link into a
 * trail through tPlatformAmIFollowing and tPlatformIsFollowingMyTail, and the tests check the
 * skins, goals and counts that follow from those links. Lamp and Switch build light catchers and
 * switches that can cut chicks out of the trail, kill them, or be turned off and on. Every test
 * calls World.Reset before building anything, and several assert static counters such as
 * _nbPoussinsRef and JackBarauController._nbPoussins. The last test covers the older chick class,
 * which drives Spine animations by name.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class ChickTests
{
    /// <summary>A chick asleep at its nest (x, z on the navmesh), its navmesh object driven by MoveTo.</summary>
    static NavmeshToPlatformerPoussin Chick(float x, float z, string state = "Sleep")
    {
        // The nest is the navmesh goal: its x and z become the chick's platform x and y, so a nest
        // at (3, 2) gives the chick (3, 2, 0) in the first test.
        var nest = World.Obj("Nest");
        nest.transform.position = new Vector3(x, 0f, z);
        // MoveTo sits on the navmesh object beside its agent, and its goal starts at the nest;
        // later tests retarget that goal to the hero or a lamp.
        var agent = World.Add<NavMeshAgent>("PetrelBarauFlyPlatform_onNavmesh");
        agent.gameObject.AddComponent<MoveTo>().goal = nest.transform;
        var chick = World.Fill(World.Add<NavmeshToPlatformerPoussin>("PetrelBarauFlyPlatform"));
        chick.gameObject.AddComponent<SphereCollider>();
        chick.gameObject.AddComponent<Animator>().Play(state);
        // The skeleton carries one slot and the three skins the tests read back through Skin: one
        // when the chick is alone or under a lamp, one when it follows the rat, and one when it
        // follows the hero's trail.
        chick.gameObject.AddComponent<SkeletonAnimation>().skeletonData =
            World.Skeleton(new[] { "Halo" }, new[] { "Bebe_seul", "Bebe_capture", "Bebe_Jack" });
        chick.tObjOnNavMesh = agent.transform;
        // All three objects are activated together, only after the chick's navmesh transform has
        // been assigned.
        foreach (var go in new[] { nest, agent.gameObject, chick.gameObject }) go.SetActive(true);
        return chick;
    }

    /// <summary>
    /// Builds the light sphere for the given hero; entering it with a chick is how the catch tests
    /// add chicks to that hero's trail.
    /// </summary>
    static sphereLightJack Sphere(JackBarauController jack)
    {
        var sphere = World.Add<sphereLightJack>("SphereLight", jack);
        sphere.gameObject.AddComponent<SphereCollider>();
        return sphere;
    }

    /// <summary>
    /// Reads the current skin name of a component's Spine skeleton, which is how the tests see whom
    /// a chick or a lamp reflects.
    /// </summary>
    static string Skin(Component c) => c.GetComponent<SkeletonAnimation>().skeleton.Skin.Name;

    [Fact]
    public void AChickSitsOnItsNavmeshPointWakesWhenCaughtAndFollowsTheHero()
    {
        World.Reset();
        var (jack, _) = World.Level();
        jack.gravity = 0f;
        var chick = Chick(3f, 2f);
        World.Frames(2);
        // Nest (3, 0, 2) on the navmesh maps to (3, 2, 0): navmesh z becomes platform y, and
        // platform z is zero.
        Assert.Equal(new Vector3(3f, 2f, 0f), chick.transform.position);
        Assert.Equal("Bebe_seul", Skin(chick));
        // One live chick gives a reference count of 1; the dying test sees it drop to 0.
        Assert.Equal(1, NavmeshToPlatformerPoussin._nbPoussinsRef);
        // The chick is pointed at the hero before Catch(-1), so waking leads it into the hero's
        // trail.
        chick.forceMeToFollowAnother(jack.transform, jack.tObjOnNavMesh);
        chick.Catch(-1);
        Assert.True(World.Trigger(chick, "TriggerWakeUp"));
        Assert.True(chick.AudioIG_Poussin_WakeUp.isPlaying);
        // After 1.5 s the chick has woken, shows the hero-following skin, and sits at the hero's
        // navmesh point, mapped the same way, to two decimals.
        World.Seconds(1.5f);
        Assert.Equal("Bebe_Jack", Skin(chick));
        Assert.Equal(jack.tObjOnNavMesh.position.x, chick.transform.position.x, 2);
        Assert.Equal(jack.tObjOnNavMesh.position.z, chick.transform.position.y, 2);
    }

    [Fact]
    public void TheSkinFollowsWhomTheChickFollowsDownTheChain()
    {
        World.Reset();
        var (jack, _) = World.Level();
        var first = Chick(1f, 1f);
        var second = Chick(2f, 1f);
        var rat = World.Obj("Ratelot");
        // One frame lets both chicks start before their links are set by hand.
        World.Frames(1);
        first.tPlatformAmIFollowing = jack.transform;
        second.tPlatformAmIFollowing = first.transform;
        // Three frames let the skin pass down the chain: second follows first, which follows the
        // hero, so second shows Bebe_Jack too.
        World.Frames(3);
        Assert.Equal("Bebe_Jack", Skin(second));
        // Following the rat gives the captured skin; following an object named LampeBleue gives
        // the alone skin.
        second.tPlatformAmIFollowing = rat.transform;
        World.Frames(2);
        Assert.Equal("Bebe_capture", Skin(second));
        second.tPlatformAmIFollowing = World.Obj("LampeBleue").transform;
        World.Frames(2);
        Assert.Equal("Bebe_seul", Skin(second));
    }

    [Fact]
    public void AFlyingChickFlipsByHeadingAndIdles()
    {
        World.Reset();
        World.Level();
        // Starting in Fly_idle1 puts the chick in its flying animator state, where headings and
        // idles are handled.
        var chick = Chick(0f, 0f, "Fly_idle1");
        World.Frames(1);
        // A 270° heading causes no flip from the starting facing, while 90° does, and flippedLeft
        // is still false right after that flip.
        chick.tObjOnNavMesh.rotation = Quaternion.Euler(0f, 270f, 0f);
        World.Frames(1);
        Assert.False(World.Trigger(chick, "TriggerFlip"));
        chick.tObjOnNavMesh.rotation = Quaternion.Euler(0f, 90f, 0f);
        World.Frames(1);
        Assert.True(World.Trigger(chick, "TriggerFlip"));
        Assert.False(chick.flippedLeft);
        // After 5.1 s one of the first two idle triggers is set but not the third; 5 s more brings
        // the third idle.
        World.Seconds(5.1f);
        Assert.True(World.Trigger(chick, "TriggerIdle1") || World.Trigger(chick, "TriggerIdle2"));
        Assert.False(World.Trigger(chick, "TriggerIdle3"));
        World.Seconds(5f);
        Assert.True(World.Trigger(chick, "TriggerIdle3"));
    }

    [Fact]
    public void ADyingChickFallsCountsDownAndIsSquashedOnACollision()
    {
        World.Reset();
        World.Level();
        var chick = Chick(0f, 0f, "Fly_idle1");
        World.Frames(1);
        // Setting fsm to Dying by hand is enough: the next frame triggers death, drops the
        // reference count to 0, adds a rigidbody locked in z and rotation, and moves the chick to
        // LayerDead.
        chick.fsm = NavmeshToPlatformerPoussin.FSMPoussin.Dying;
        World.Frames(1);
        Assert.True(World.Trigger(chick, "TriggerDeath"));
        Assert.Equal(0, NavmeshToPlatformerPoussin._nbPoussinsRef);
        var body = chick.GetComponent<Rigidbody>();
        Assert.Equal(RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation, body.constraints);
        Assert.Equal(LayerMask.NameToLayer("LayerDead"), chick.gameObject.layer);
        // A wall contact does not squash the dead chick; only the CollisionGround object triggers
        // TriggerSprotch.
        World.Enter(chick, World.Obj("Wall").AddComponent<SphereCollider>());
        Assert.False(World.Trigger(chick, "TriggerSprotch"));
        World.Enter(chick, World.Obj("CollisionGround").AddComponent<SphereCollider>());
        Assert.True(World.Trigger(chick, "TriggerSprotch"));
    }

    [Fact]
    public void EscapeMakesTheWholeChainFlyHappy()
    {
        World.Reset();
        var (jack, _) = World.Level();
        var chicks = new[] { Chick(1f, 1f), Chick(2f, 1f), Chick(3f, 1f) };
        World.Frames(1);
        // The tail links are set by hand from head to tail, so Escape on the head reaches chicks 1
        // and 2 only by walking those links.
        chicks[0].tPlatformIsFollowingMyTail = chicks[1].transform;
        chicks[1].tPlatformIsFollowingMyTail = chicks[2].transform;
        // Escape puts the head in Escaping, and every chick down the tail triggers its happy
        // flight.
        chicks[0].Escape();
        Assert.Equal(NavmeshToPlatformerPoussin.FSMPoussin.Escaping, chicks[0].fsm);
        Assert.All(chicks, c => Assert.True(World.Trigger(c, "TriggerFlyHappy")));
    }

    [Fact]
    public void AThrownGoalLerpsToWhereItWasThrownAndTheCryPlays()
    {
        World.Reset();
        World.Level();
        var chick = Chick(0f, 0f);
        // MoveTo lives on the chick's navmesh object and owns the goal transform that a throw
        // moves.
        var moveTo = chick.tObjOnNavMesh.GetComponent<MoveTo>();
        World.Frames(1);
        // With a throw to x = 4 set, the goal is partway there 0.1 s later; by 1.2 s it has
        // reached 4, and the agent's destination is the thrown point.
        moveTo.positionThrown = new Vector3(4f, 0f, 0f);
        moveTo.lapsThrown = 5f;
        World.Seconds(0.1f);
        Assert.InRange(moveTo.goal.position.x, 0.01f, 3.9f);
        World.Seconds(1.1f);
        Assert.Equal(4f, moveTo.goal.position.x, 3);
        Assert.Equal(new Vector3(4f, 0f, 0f), chick.tObjOnNavMesh.GetComponent<NavMeshAgent>().destination);
        // The poussinPiaille state is entered directly with a default state info, to check that it
        // plays the chick's cry.
        new poussinPiaille().OnStateEnter(chick.GetComponent<Animator>(), default, 0);
        Assert.True(chick.AudioIG_Poussin_Piaille.isPlaying);
    }

    [Fact]
    public void TheFirstChickCaughtFollowsTheHeroAndLaterOnesJoinTheEndOfTheTrail()
    {
        World.Reset();
        var (jack, _) = World.Level();
        var sphere = Sphere(jack);
        var chicks = new[] { Chick(1f, 1f), Chick(2f, 1f), Chick(3f, 1f) };
        World.Frames(1);
        // Entering in order 0, 1, 2: chick 0 links to the hero both ways and its MoveTo goal
        // becomes the hero's navmesh point, while chicks 1 and 2 attach to the end of the trail in
        // the same way.
        foreach (var c in chicks) World.Enter(sphere, c);
        Assert.Same(chicks[0].transform, jack.tPlatformIsFollowingMyTail);
        Assert.Same(jack.transform, chicks[0].tPlatformAmIFollowing);
        Assert.Same(jack.tObjOnNavMesh, chicks[0].tObjOnNavMesh.GetComponent<MoveTo>().goal);
        Assert.Same(chicks[2].transform, chicks[1].tPlatformIsFollowingMyTail);
        Assert.Same(chicks[1].transform, chicks[2].tPlatformAmIFollowing);
        Assert.Same(chicks[1].tObjOnNavMesh, chicks[2].tObjOnNavMesh.GetComponent<MoveTo>().goal);
        // The newly caught chick gets lapsNextCatchable 6; the lamp test waits 6.1 s after such
        // catches before a lamp enters.
        Assert.Equal(6f, chicks[2].lapsNextCatchable);
        Assert.True(World.Trigger(chicks[2], "TriggerWakeUp"));
        // One frame later the hero counts the three chicks of its trail.
        World.Frames(1);
        Assert.Equal(3, JackBarauController._nbPoussins);
    }

    [Fact]
    public void TheSphereLeavesChicksInTheTrailNotYetCatchableOrNotAlive()
    {
        World.Reset();
        var (jack, _) = World.Level();
        var sphere = Sphere(jack);
        var chicks = new[] { Chick(1f, 1f), Chick(2f, 1f), Chick(3f, 1f), Chick(4f, 1f) };
        World.Frames(1);
        // Entering chicks 0 and 1 a second time must not relink them: 1 stays the tail end and 0
        // still leads to 1.
        World.Enter(sphere, chicks[0]);
        World.Enter(sphere, chicks[1]);
        World.Enter(sphere, chicks[0]);
        World.Enter(sphere, chicks[1]);
        // A chick with time left in lapsBeforeJackCanCatchIt, or one that is Escaping, is not
        // linked at all.
        chicks[2].lapsBeforeJackCanCatchIt = 1f;
        World.Enter(sphere, chicks[2]);
        chicks[3].fsm = NavmeshToPlatformerPoussin.FSMPoussin.Escaping;
        World.Enter(sphere, chicks[3]);
        Assert.Null(chicks[1].tPlatformIsFollowingMyTail);
        Assert.Same(chicks[1].transform, chicks[0].tPlatformIsFollowingMyTail);
        Assert.Null(chicks[2].tPlatformAmIFollowing);
        Assert.Null(chicks[3].tPlatformAmIFollowing);
    }

    [Fact]
    public void TheHeroCountsItsTrailAndKeepsTheCountAtALoop()
    {
        World.Reset();
        var (jack, _) = World.Level();
        // The reference count is set to 3 by hand to match the three chicks of the trail.
        NavmeshToPlatformerPoussin._nbPoussinsRef = 3;
        var trail = World.Trail(jack, 3);
        World.Frames(1);
        Assert.Equal(3, JackBarauController._nbPoussins);
        // Clearing trail[1]'s tail link drops the count from 3 to 2.
        trail[1].tPlatformIsFollowingMyTail = null;
        World.Frames(1);
        Assert.Equal(2, JackBarauController._nbPoussins);
        // Pointing trail[1]'s tail back at trail[0] or at the hero makes a loop, and the count
        // stays 2 instead of growing.
        trail[1].tPlatformIsFollowingMyTail = trail[0].transform;
        World.Frames(1);
        Assert.Equal(2, JackBarauController._nbPoussins);
        trail[1].tPlatformIsFollowingMyTail = jack.transform;
        World.Frames(1);
        Assert.Equal(2, JackBarauController._nbPoussins);
    }

    /// <summary>
    /// Builds a lit lamp at (5, 1, 0) whose collider centre sits 2 above it; priority and the
    /// predator flag are the only settings the tests vary.
    /// </summary>
    static LightCatcher Lamp(string name, int priority = 0, bool predator = false)
    {
        var lamp = World.Add<LightCatcher>(name);
        lamp.gameObject.AddComponent<SphereCollider>().center = new Vector3(0f, 2f, 0f);
        // The skins cover both lamp looks the tests read: Lampadaire_ON/OFF, and plain On/Off.
        lamp.gameObject.AddComponent<SkeletonAnimation>().skeletonData =
            World.Skeleton(new string[0], new[] { "Lampadaire_ON", "Lampadaire_OFF", "On", "Off" });
        lamp.transform.position = new Vector3(5f, 1f, 0f);
        lamp.priorityCatch = priority;
        lamp.bIsPredator = predator;
        lamp.gameObject.SetActive(true);
        return lamp;
    }

    [Fact]
    public void ALampCutsAChickOutOfTheTrailAndHoldsItUnderItsLight()
    {
        World.Reset();
        var (jack, _) = World.Level();
        var sphere = Sphere(jack);
        var chicks = new[] { Chick(1f, 1f), Chick(2f, 1f), Chick(3f, 1f) };
        var lamp = Lamp("LampeBleue", priority: 2);
        World.Frames(1);
        foreach (var c in chicks) World.Enter(sphere, c);
        World.Seconds(6.1f);
        // The lamp's navmesh point takes x from its position and z from its position y plus the
        // collider centre y, so (5, 1 + 2) gives (5, 0, 3).
        Assert.Equal(new Vector3(5f, 0f, 3f), lamp.tObjOnNavMesh.position);
        // Cutting the head: chick 1 moves up behind the hero with the hero's navmesh goal, and
        // chick 0 follows the lamp's navmesh point, loses its tail, and records priority 2 and a 2
        // s delay before the hero can retake it.
        World.Enter(lamp, chicks[0]);
        Assert.Same(chicks[1].transform, jack.tPlatformIsFollowingMyTail);
        Assert.Same(jack.transform, chicks[1].tPlatformAmIFollowing);
        Assert.Same(jack.tObjOnNavMesh, chicks[1].tObjOnNavMesh.GetComponent<MoveTo>().goal);
        Assert.Same(lamp.transform, chicks[0].tPlatformAmIFollowing);
        Assert.Same(lamp.tObjOnNavMesh, chicks[0].tObjOnNavMesh.GetComponent<MoveTo>().goal);
        Assert.Null(chicks[0].tPlatformIsFollowingMyTail);
        Assert.Equal(2, chicks[0].priorityCatched);
        Assert.Equal(2f, chicks[0].lapsBeforeJackCanCatchIt);
        // Taking the tail end as well leaves chick 1 with no tail.
        World.Enter(lamp, chicks[2]);
        Assert.Null(chicks[1].tPlatformIsFollowingMyTail);
        Assert.Same(lamp.transform, chicks[2].tPlatformAmIFollowing);

        // A lamp of priority 1 cannot take a chick already held by a priority 2 lamp.
        var weaker = Lamp("LampeBleue2", priority: 1);
        World.Frames(1);
        World.Enter(weaker, chicks[0]);
        Assert.Same(lamp.transform, chicks[0].tPlatformAmIFollowing);

        // Caught back, the trail is hero → 1 → 2 → 0: a cut of the middle chick leaves hero → 1 → 0.
        World.Seconds(2.1f);
        // Waiting 2.1 s lets the 2 s delay pass, so the sphere can retake chicks 2 and then 0.
        World.Enter(sphere, chicks[2]);
        World.Enter(sphere, chicks[0]);
        World.Seconds(6.1f);
        World.Enter(lamp, chicks[2]);
        World.Frames(2);
        Assert.Same(chicks[1].transform, jack.tPlatformIsFollowingMyTail);
        Assert.Same(chicks[0].transform, chicks[1].tPlatformIsFollowingMyTail);
        Assert.Null(chicks[0].tPlatformIsFollowingMyTail);
        // Two chicks remain in the hero's trail out of the three created, and the score text shows
        // that.
        Assert.Equal("2 / 3 petrels", World.Score.text);
    }

    [Fact]
    public void APredatorLampKillsTheChickAndSwitchesChangeItsLight()
    {
        World.Reset();
        var (jack, _) = World.Level();
        var chick = Chick(1f, 1f, "Fly_idle1");
        var lamp = Lamp("LampeJaune", predator: true);
        World.Frames(1);
        // A predator lamp sets the flying chick Dying, and a frame later it triggers death and has
        // a rigidbody.
        World.Enter(lamp, chick);
        World.Frames(1);
        Assert.Equal(NavmeshToPlatformerPoussin.FSMPoussin.Dying, chick.fsm);
        Assert.True(World.Trigger(chick, "TriggerDeath"));
        Assert.NotNull(chick.GetComponent<Rigidbody>());
        // Clac turns the lamp off with the OFF skin, and an off lamp leaves a new chick unlinked;
        // Clic turns it back on.
        lamp.Clac();
        Assert.True(lamp.bTurnOff);
        Assert.Equal("Lampadaire_OFF", Skin(lamp));
        var other = Chick(2f, 1f);
        World.Frames(1);
        World.Enter(lamp, other);
        Assert.Null(other.tPlatformAmIFollowing);
        lamp.Clic();
        Assert.False(lamp.bTurnOff);
        Assert.Equal("Lampadaire_ON", Skin(lamp));
    }

    [Fact]
    public void ABoneAttachedLampMovesItsCollidersWithTheGlowBone()
    {
        World.Reset();
        World.Level();
        // A bone-attached lamp with bNoPendulum and an animator is expected to set TriggerIdle in
        // its first frame.
        var lamp = World.Add<LightCatcher>("LampeTorche");
        lamp.bBoneAttached = true;
        lamp.bNoPendulum = true;
        lamp.gameObject.AddComponent<Animator>();
        var data = World.Skeleton(new[] { "Glow" }, new[] { "On", "Off" });
        // A glow bone at (2, 3) is added under the root, and the Glow slot is moved onto it, so
        // the collider centre should follow that bone.
        data.bones.Add(new Spine.BoneData("glow", data.bones[0]) { x = 2f, y = 3f });
        data.slots[0] = new Spine.SlotData("Glow", data.bones[1]);
        lamp.gameObject.AddComponent<SkeletonAnimation>().skeletonData = data;
        lamp.gameObject.AddComponent<CapsuleCollider>();
        lamp.gameObject.SetActive(true);
        World.Frames(1);
        Assert.True(lamp.GetComponent<Animator>().GetBool("TriggerIdle"));
        // The capsule centre copies the bone offset (2, 3, 0), and the navmesh point maps it to
        // (2, 0, 3).
        Assert.Equal(new Vector3(2f, 3f, 0f), lamp.GetComponent<CapsuleCollider>().center);
        Assert.Equal(new Vector3(2f, 0f, 3f), lamp.tObjOnNavMesh.position);
        // Flipping the skeleton mirrors the centre to x = -2, and Clac switches to the plain Off
        // skin, since this skeleton only has On/Off.
        lamp.GetComponent<SkeletonAnimation>().skeleton.FlipX = true;
        lamp.Clac();
        World.Frames(1);
        Assert.Equal(-2f, lamp.GetComponent<CapsuleCollider>().center.x);
        Assert.Equal("Off", Skin(lamp));
    }

    /// <summary>
    /// Builds a switch over the given lamps: momentary means it clicks while pressed, otherwise
    /// each entry toggles.
    /// </summary>
    static Interrupteur Switch(bool momentary, params LightCatcher[] lamps)
    {
        var button = World.Fill(World.Add<Interrupteur>("Interrupteur"));
        button.gameObject.AddComponent<Animator>();
        button.bClicThenClac = momentary;
        button.listGOInteruptible = System.Array.ConvertAll(lamps, l => l.gameObject);
        button.gameObject.SetActive(true);
        return button;
    }

    [Fact]
    public void AMomentarySwitchClicksWhileTheHeroStandsOnIt()
    {
        World.Reset();
        var (jack, _) = World.Level();
        var lamp = Lamp("LampeBleue");
        var button = Switch(true, lamp);
        // Two frames in, a momentary switch rests released, with TriggerClac set.
        World.Frames(2);
        Assert.True(World.Trigger(button, "TriggerClac"));
        // The lamp is turned off first so the hero's press is seen turning it on, and leaving the
        // switch turns it off again.
        lamp.Clac();
        World.Enter(button, jack);
        Assert.True(World.Trigger(button, "TriggerClic"));
        Assert.False(World.Trigger(button, "TriggerClac"));
        Assert.False(lamp.bTurnOff);
        button.gameObject.SendMessage("OnTriggerExit", jack.GetComponent<Collider>());
        Assert.True(World.Trigger(button, "TriggerClac"));
        Assert.True(lamp.bTurnOff);
    }

    [Theory]
    [InlineData("LampeJaune", true)]
    [InlineData("Lampadaire", true)]
    [InlineData("LampeBleue", false)]
    public void AToggleSwitchStartsFromItsFirstLampAndEachEntryFlipsTheLamps(string firstLamp, bool on)
    {
        World.Reset();
        var (jack, _) = World.Level();
        // The first lamp's name sets the start: LampeJaune and Lampadaire start the switch on with
        // the second lamp a lit predator, while LampeBleue starts it off with that lamp unlit.
        var lamps = new[] { Lamp(firstLamp), Lamp("LampeBleue") };
        var button = Switch(false, lamps);
        World.Frames(2);
        Assert.Equal(on, button.bSwitch);
        Assert.Equal(on, lamps[1].bIsPredator);
        Assert.Equal(!on, lamps[1].bTurnOff);
        // Each hero entry flips the switch and the lamps it drives.
        World.Enter(button, jack);
        Assert.Equal(!on, button.bSwitch);
        Assert.Equal(on, lamps[1].bTurnOff);
        World.Enter(button, jack);
        Assert.Equal(!on, lamps[0].bTurnOff);
    }

    [Fact]
    public void TheOldChickSleepsWakesWhenCaughtFliesAndFlipsByHeading()
    {
        World.Reset();
        // The old chick is driven by Spine animation names rather than an animator; the bLoop
        // flags make Sleep and the first two fly idles loop.
        var chick = World.Add<NavmeshToPlatformerPoussinOLD>("PetrelBarauFlyPlatform");
        chick.gameObject.AddComponent<SphereCollider>();
        chick.gameObject.AddComponent<SkeletonAnimation>().skeletonData =
            World.Skeleton(new string[0], new string[0], "Sleep", "WakeUp", "Fly_idle", "Fly_idle2", "Fly_idle3", "Flip");
        chick.tObjOnNavMesh = World.Obj("PetrelBarauFlyPlatform_onNavmesh").transform;
        chick.tObjOnNavMesh.position = new Vector3(2f, 0f, 3f);
        chick.bLoopSleepEventName = chick.bLoopFly_idleEventName = chick.bLoopFly_idle2EventName = true;
        chick.gameObject.SetActive(true);
        var spine = chick.GetComponent<SkeletonAnimation>();
        // Asleep for 2 s the chick plays Sleep and stays at the origin; it reaches (2, 3, 0), the
        // mapping of navmesh (2, 0, 3), only after Catch wakes it.
        World.Seconds(2f);
        Assert.Equal("Sleep", spine.AnimationName);
        Assert.Equal(Vector3.zero, chick.transform.position);
        chick.Catch();
        Assert.Equal("WakeUp", spine.AnimationName);
        World.Seconds(1.1f);
        Assert.StartsWith("Fly_idle", spine.AnimationName);
        Assert.Equal(new Vector3(2f, 3f, 0f), chick.transform.position);
        // Turning to 90° plays Flip and ends with FlipX set; turning back to 270° clears it.
        chick.tObjOnNavMesh.rotation = Quaternion.Euler(0f, 90f, 0f);
        World.Frames(1);
        Assert.Equal("Flip", spine.AnimationName);
        World.Seconds(1.1f);
        Assert.True(spine.skeleton.FlipX);
        Assert.StartsWith("Fly_idle", spine.AnimationName);
        chick.tObjOnNavMesh.rotation = Quaternion.Euler(0f, 270f, 0f);
        World.Seconds(1.1f);
        Assert.False(spine.skeleton.FlipX);
        // Over 60 s of completions, Fly_idle3 shows up, and no two animations other than Fly_idle
        // complete in a row.
        var done = new System.Collections.Generic.List<string>();
        spine.state.Complete += te => done.Add(te.animation.name);
        World.Seconds(60f);
        Assert.Contains("Fly_idle3", done);
        for (int i = 1; i < done.Count; i++) Assert.True(done[i - 1] == "Fly_idle" || done[i] == "Fly_idle");
    }
}
