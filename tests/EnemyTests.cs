/*
 * Tests rat and cat-guard enemies and the traps that squash them. The enemies patrol between
 * limits with flips and idle sounds, wait at start and during cutscenes, catch the hero once and
 * then recover, and die in one of three ways. Traps hold the last enemy to enter. World.Enemy
 * builds each enemy, and Trap builds a trap of the given type at x = 0.3 with an animator and a
 * Blood skin.
 */
using Spine.Unity;
using UnityEngine;
using Xunit;

public class EnemyTests
{
    static T Trap<T>() where T : MonoBehaviour
    {
        var trap = World.Fill(World.Add<T>("Piege"));
        trap.gameObject.AddComponent<Animator>();
        trap.gameObject.AddComponent<SkeletonAnimation>().skeletonData = World.Skeleton(new string[0], new[] { "Blood" });
        trap.transform.position = new Vector3(0.3f, 0f, 0f);
        trap.gameObject.SetActive(true);
        return trap;
    }


    [Fact]
    public void ARatPatrolsBetweenItsLimitsFlippingThroughTheAnimatorStates()
    {
        World.Reset();
        // The rat walks at speed 1: it is near x = -1.5 after 1 s, and 0.5 s later it stops at -2,
        // where it idles, triggers a flip and plays its idle sound.
        var rat = World.Enemy<moveRat>("Ratelot", 3f, -2f, 0f);
        World.Seconds(1f);
        Assert.Equal(1f, rat.speed);
        Assert.Equal(-1.5f, rat.transform.position.x, 1);
        Assert.False(rat.AudioIG_Rat_Idle.isPlaying);
        World.Seconds(0.5f);
        Assert.Equal(-2f, rat.transform.position.x);
        Assert.Equal(moveRat.FSM.Idle, rat.fsm);
        Assert.True(World.Trigger(rat, "TriggerFlip"));
        Assert.True(rat.AudioIG_Rat_Idle.isPlaying);
        World.Seconds(0.5f);
        Assert.Equal(-2f, rat.transform.position.x);
        // Playing Flip and then Walk in the animator sets fsm from those states; one second of
        // walking brings it back to about -0.5, with the idle sound stopped.
        rat.GetComponent<Animator>().Play("Flip");
        World.Frames(1);
        Assert.Equal(moveRat.FSM.Flip, rat.fsm);
        rat.GetComponent<Animator>().Play("Walk");
        World.Frames(1);
        World.Seconds(1f);
        Assert.Equal(-0.5f, rat.transform.position.x, 1);
        Assert.False(rat.AudioIG_Rat_Idle.isPlaying);
    }

    [Fact]
    public void ACatWalksAtItsOwnSpeedAndWaitsForACutsceneToStart()
    {
        World.Reset();
        var cat = World.Enemy<moveGardeChat>("GardeChat", -5f, 5f, 2f);
        // With a 1 s start wait and EngineJackBarau in a cinematic, the cat stays at 0 with FlipX
        // set for the first second, then covers 2 units in the next.
        cat.waitAtStart = 1f;
        EngineJackBarau._fsm = EngineJackBarau.FSM.InCinematic;
        World.Seconds(1f);
        Assert.Equal(0f, cat.transform.position.x);
        Assert.True(cat.GetComponent<SkeletonAnimation>().skeleton.FlipX);
        World.Seconds(1f);
        Assert.Equal(-2f, cat.transform.position.x, 1);
    }

    [Fact]
    public void AnEnemyCatchesTheHeroOnlyWhileWalkingAndRecoversAfterASecondAndAQuarter()
    {
        World.Reset();
        var rat = World.Enemy<moveRat>("Ratelot", -50f, 50f, 1f);
        var cat = World.Enemy<moveGardeChat>("GardeChat", -50f, 50f, 1f);
        World.Frames(1);
        // A walking enemy catches the hero once, and a second call fails while it is catching; the
        // rat's collider is off meanwhile.
        Assert.True(rat.HitJack());
        Assert.True(cat.HitJack());
        Assert.False(rat.HitJack());
        Assert.False(cat.HitJack());
        Assert.False(rat.GetComponent<SphereCollider>().enabled);
        Assert.True(World.Trigger(rat, "TriggerCatch"));
        // Recovery ends between 1.2 and 1.3 s, when both enemies walk again and the rat's collider
        // is back on.
        World.Seconds(1.2f);
        Assert.Equal(moveRat.FSM.Catch, rat.fsm);
        World.Seconds(0.1f);
        Assert.Equal(moveRat.FSM.Walk, rat.fsm);
        Assert.Equal(moveGardeChat.FSM.Walk, cat.fsm);
        Assert.True(rat.GetComponent<SphereCollider>().enabled);
    }

    [Fact]
    public void ASquashedEnemySnapsToTheTrapDiesOneOfThreeWaysOnce()
    {
        World.Reset();
        var deaths = new System.Collections.Generic.HashSet<moveRat.FSM>();
        // Twelve fresh rats are squashed at x = 2.5; each snaps there, triggers its death state,
        // has its LightCatcher disabled and turned off, and ignores a second squash at 9.
        for (int i = 0; i < 12; i++)
        {
            var rat = World.Enemy<moveRat>("Ratelot", -50f, 50f, 1f);
            World.Frames(1);
            rat.sprotch(2.5f);
            deaths.Add(rat.fsm);
            Assert.Equal(2.5f, rat.transform.position.x);
            Assert.True(World.Trigger(rat, "Trigger" + rat.fsm));
            Assert.False(rat.GetComponent<LightCatcher>().enabled);
            Assert.True(rat.GetComponent<LightCatcher>().bTurnOff);
            moveRat.FSM death = rat.fsm;
            rat.sprotch(9f);
            Assert.Equal(death, rat.fsm);
            Assert.Equal(2.5f, rat.transform.position.x);
        }
        // Across the twelve runs, all three deaths must appear.
        Assert.Equal(new[] { moveRat.FSM.DeathA, moveRat.FSM.DeathB, moveRat.FSM.DeathC }, System.Linq.Enumerable.OrderBy(deaths, d => d));
        var cat = World.Enemy<moveGardeChat>("GardeChat", -50f, 50f, 1f);
        World.Frames(1);
        // The cat also picks one of its three deaths, and it keeps the squash x = 1 a second
        // later.
        cat.sprotch(1f);
        Assert.Contains(cat.fsm, new[] { moveGardeChat.FSM.DeathA, moveGardeChat.FSM.DeathB, moveGardeChat.FSM.DeathC });
        World.Seconds(1f);
        Assert.Equal(1f, cat.transform.position.x);
    }

    [Fact]
    public void ATrapHoldsTheLastEnemyInAndSquashesItWhenItCloses()
    {
        World.Reset();
        var rat = World.Enemy<moveRat>("Ratelot", -50f, 50f, 1f);
        var cat = World.Enemy<moveGardeChat>("GardeChat", -50f, 50f, 1f);
        var trap = Trap<Piege>();
        World.Frames(1);
        // Closing an empty trap sets TriggerClac but leaves the skin unset.
        trap.Clac();
        Assert.True(World.Trigger(trap, "TriggerClac"));
        Assert.Null(trap.skelAnim.skeleton.Skin);
        // An enemy that enters and leaves is forgotten; of two that enter, the last one, the cat,
        // is held.
        World.Send(trap, "OnTriggerEnter", rat);
        World.Send(trap, "OnTriggerExit", rat);
        Assert.Null(trap.ennemy);
        World.Send(trap, "OnTriggerEnter", rat);
        World.Send(trap, "OnTriggerEnter", cat);
        // Clic then Clac squashes only the held cat, at the trap's x = 0.3, and shows the Blood
        // skin, while the rat keeps walking.
        trap.Clic();
        Assert.True(World.Trigger(trap, "TriggerClic"));
        trap.Clac();
        Assert.Equal(0.3f, cat.transform.position.x);
        Assert.Contains("Death", cat.fsm.ToString());
        Assert.Equal(moveRat.FSM.Walk, rat.fsm);
        Assert.Equal("Blood", trap.skelAnim.skeleton.Skin.Name);
    }

    [Fact]
    public void AnAutomaticTrapArmsAtStartAndClosesOnAnEnteringRat()
    {
        World.Reset();
        var rat = World.Enemy<moveRat>("Ratelot", -50f, 50f, 1f);
        var trap = Trap<PiegeAuto>();
        var eater = World.Add<destroyPoussin>("destroyPoussin");
        var chick = World.Obj("PetrelBarauFlyPlatform").AddComponent<SphereCollider>();
        eater.gameObject.SetActive(true);
        World.Frames(1);
        // The automatic trap is armed after its first frame and closes as soon as a rat enters,
        // killing it and showing Blood.
        Assert.True(World.Trigger(trap, "TriggerClic"));
        Assert.False(World.Trigger(trap, "TriggerClac"));
        World.Send(trap, "OnTriggerEnter", rat);
        Assert.True(World.Trigger(trap, "TriggerClac"));
        Assert.Contains("Death", rat.fsm.ToString());
        Assert.Equal("Blood", trap.skelAnim.skeleton.Skin.Name);
        // The chick's collider still evaluates true, through Unity's object-to-bool conversion,
        // right after the eater's trigger.
        World.Send(eater, "OnTriggerEnter", chick);
        Assert.True(chick);
    }
}
