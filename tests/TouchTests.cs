/*
 * Tests how the pet reacts to pointer input on three parts: pulling the ball, clicking or holding
 * the head, and rubbing the belly. Each test summons the pet, points at a named part, and sends
 * press, release, mouse and wait commands. It then checks the CharacterState, the last sound
 * played, the joints on the skin and the local positions of the Spine bones. RunUntil returns how
 * many frames passed before its condition held, which lets the tests assert timing windows.
 * BallRest and PatRest are the bone positions that the pet returns to after release.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using Xunit;
using State = CharacterManager.CharacterState;

public class TouchTests : PetTest
{
    static readonly Vector2 BallRest = new Vector2(-0.7f, 0.1f);
    static readonly Vector2 PatRest = new Vector2(0f, 0.6f);

    /// <summary>
    /// Reads a bone's local X and Y, so it can be compared with the rest constants.
    /// </summary>
    static Vector2 Of(Spine.Bone bone) { return new Vector2(bone.X, bone.Y); }

    [Fact]
    public void PullingTheBallStretchesItAHardPullLiftsThePetAndReleaseDropsIt()
    {
        Summon();
        PointAt(Part("Ball"));
        Do("press 0");

        Assert.Equal(State.Ball, StateOf());
        Assert.Equal("Mouse Anchor", Skin().transform.GetChild(Skin().transform.childCount - 1).name);
        // The expected joint values are base values times 0.4: a distance of 0.5 × 0.4 = 0.2 and a
        // break force of 10000 × 0.4 = 4000.
        Assert.Equal(0.5f * 0.4f, Skin().GetComponent<DistanceJoint2D>().distance, 4);
        Assert.Equal(10000f * 0.4f, Skin().GetComponent<FixedJoint2D>().breakForce, 2);

        // Moving the pointer 0.1 left moves the ball bone 0.25 left, which is 2.5 times the
        // pointer's offset.
        PointAt(Part("Ball") + new Vector2(-0.1f, 0f));
        Assert.Equal(0f, Vector2.Distance(Of(Bone("Character_Ball_Move")), BallRest + new Vector2(-0.25f, 0f)), 3);
        // Under 1 unit the fixed joint holds the body on the floor; at 3 units it breaks.
        Vector2 standing = Position();
        PointAt(Part("Ball") + new Vector2(0f, 0.9f));
        Do("wait 10");
        Assert.Equal(standing, Position());
        Assert.NotNull(Skin().GetComponent<FixedJoint2D>());
        PointAt(Part("Ball") + new Vector2(0f, 3f));
        Assert.Equal(0.5f, Vector2.Distance(Of(Bone("Character_Ball_Move")), BallRest + Vector2.left * 0.5f), 3);
        Do("wait 1");
        // After one frame of the 3-unit pull, the fixed joint is gone and the pet has been lifted
        // more than 2 units above where it stood.
        Assert.Null(Skin().GetComponent<FixedJoint2D>());
        Assert.True(Position().y > standing.y + 2f, "hangs from the pointer");

        Do("release 0");
        Assert.Equal(State.BallEnd, StateOf());
        Do("wait 1");
        // After release and one frame, both joints are removed, the Mouse Anchor child is gone and
        // five children remain, and the bone snaps back exactly to its rest position.
        Assert.Null(Skin().GetComponent<DistanceJoint2D>());
        Assert.Null(Skin().GetComponent<FixedJoint2D>());
        Assert.Equal(5, Skin().transform.childCount);
        Assert.Equal(BallRest, Of(Bone("Character_Ball_Move")));

        // The pet starts falling 70 to 76 frames after release, within a cap of 200 frames, and
        // lands with y between -4.9 and -4.85.
        int frames = RunUntil(() => StateOf() == State.Falling, 200);
        Assert.InRange(frames, 70, 76);
        RunUntil(() => StateOf() == State.Idle);
        Assert.InRange(Position().y, -4.9f, -4.85f);
    }

    [Fact]
    public void APetThatAlreadyHasItsJointsIsHeldByThemWhenTheBallIsPulled()
    {
        Summon();
        // Joints that already exist are reused instead of duplicated: the tether is pointed at
        // Mouse Anchor, the pin at the floor, and no error is logged.
        var tether = Skin().AddComponent<DistanceJoint2D>();
        var pin = Skin().AddComponent<FixedJoint2D>();
        PointAt(Part("Ball"));

        string log = Console(() => Do("press 0"));

        Assert.DoesNotContain("error", log);
        Assert.Equal("ballSFX", LastSound());
        Assert.Equal("Mouse Anchor", tether.connectedBody.name);
        Assert.Equal(0.5f * 0.4f, tether.distance, 4);
        Assert.Equal(host.floor, pin.connectedBody.gameObject);
        Assert.Equal(10000f * 0.4f, pin.breakForce, 2);
    }

    [Fact]
    public void AFloorWithABodyOfItsOwnKeepsItAfterAPullAndAfterF5()
    {
        Summon();
        // A kinematic body added to the floor becomes the pin's connected body and is still the
        // floor's body after release and after F5.
        var own = host.floor.AddComponent<Rigidbody2D>();
        own.isKinematic = true;

        PointAt(Part("Ball"));
        Do("press 0");
        Assert.Equal(own, Skin().GetComponent<FixedJoint2D>().connectedBody);
        Do("release 0", "wait 1");
        Assert.Equal(own, host.floor.GetComponent<Rigidbody2D>());

        RunUntil(() => StateOf() == State.Idle);
        Do("key F5", "wait 1");
        Assert.Equal(own, host.floor.GetComponent<Rigidbody2D>());
    }

    [Fact]
    public void AQuickClickOnTheHeadSmashesThenTheSmashEndsInIdle()
    {
        Summon();
        PointAt(Part("Pat"));
        // A press and release in the same step, with no wait between them, counts as a quick
        // click, which gives Smash and then SmashEnd 49 to 51 frames later.
        Do("press 0", "release 0");

        Assert.Equal(State.Smash, StateOf());
        Assert.Equal("smash1SFX", LastSound());
        Assert.InRange(RunUntil(() => StateOf() == State.SmashEnd, 100), 49, 51);
        RunUntil(() => StateOf() == State.Idle, 100);
    }

    [Fact]
    public void TheTenthSmashInARowPlaysTheSecondSoundUntilSmashEndCountsAgain()
    {
        Summon();
        PointAt(Part("Pat"));
        // The first nine smashes in a row play smash1SFX and the tenth plays smash2SFX, and
        // reaching SmashEnd resets the count so that the next smash plays smash1SFX again.
        for (int smash = 1; smash <= 10; smash++)
        {
            Do("press 0", "release 0");
            Assert.Equal(smash < 10 ? "smash1SFX" : "smash2SFX", LastSound());
        }

        RunUntil(() => StateOf() == State.SmashEnd, 100);
        Do("press 0", "release 0");
        Assert.Equal("smash1SFX", LastSound());
    }

    [Fact]
    public void HoldingOnTheHeadPatsItWithTheBoneFollowingWithinItsLimit()
    {
        Summon();
        Vector2 pat = Part("Pat");
        PointAt(pat);
        // Holding the press for 12 frames turns the touch into a pat.
        Do("press 0", "wait 12");
        Assert.Equal(State.Pat, StateOf());
        Assert.Equal("patSFX", LastSound());

        // A pointer offset of 0.1 moves the bone 0.25, but a 2-unit offset is capped at 0.6 from
        // rest.
        PointAt(pat + new Vector2(0.1f, 0f));
        Assert.Equal(0f, Vector2.Distance(Of(Bone("Character_Pat")), PatRest + new Vector2(0.25f, 0f)), 3);
        PointAt(pat + new Vector2(2f, 0f));
        Assert.Equal(0.6f, Vector2.Distance(Of(Bone("Character_Pat")), PatRest), 3);

        Do("release 0");
        Assert.Equal(State.PatEnd, StateOf());
        Do("wait 1");
        Assert.Equal(PatRest, Of(Bone("Character_Pat")));
        RunUntil(() => StateOf() == State.Idle, 100);
    }

    [Fact]
    public void RubbingTheBellyHardEnoughTicklesUntilReleasedThenEndsInIdle()
    {
        Summon();
        // The mouse command takes screen coordinates, so the part is converted first, and the rubs
        // then alternate 5 units either side of it.
        Vector2 tickle = ToScreen(Part("Tickle"));
        PointAt(Part("Tickle"));
        Do("press 0");
        Assert.Equal(State.Tickle1, StateOf());

        for (int rub = 0; rub < 85; rub++)
        {
            // InvariantCulture keeps a period as the decimal separator in the command text,
            // whatever the current culture.
            Do(string.Format(CultureInfo.InvariantCulture, "mouse {0} {1}", tickle.x + (rub % 2 == 0 ? 5 : -5), tickle.y));
        }
        Assert.Equal(State.Tickle2, StateOf());
        Do("wait 50");
        Assert.Equal(State.Tickle2, StateOf());

        Do("release 0", "wait 1");
        Assert.Equal(State.TickleEnd, StateOf());
        // After release the pet passes through TickleEnd and reaches Idle 198 to 202 frames later.
        Assert.InRange(RunUntil(() => StateOf() == State.Idle, 300), 198, 202);
    }

    [Fact]
    public void APetWithNoTickleVoicesTicklesWhileHeldAndEndsOnRelease()
    {
        Summon();
        // Clears the private voice lists through reflection, so the pet has no tickle clips, and
        // the test checks that tickling still reaches Tickle2 and TickleEnd without logging an
        // error.
        foreach (string voices in new[] { "tickle1Sounds", "tickle2Sounds" })
        {
            ((List<AudioClip>)typeof(CharacterManager).GetField(voices, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Manager())).Clear();
        }
        Vector2 tickle = ToScreen(Part("Tickle"));
        PointAt(Part("Tickle"));

        string log = Console(() =>
        {
            Do("press 0");
            for (int rub = 0; rub < 85; rub++)
            {
                Do(string.Format(CultureInfo.InvariantCulture, "mouse {0} {1}", tickle.x + (rub % 2 == 0 ? 5 : -5), tickle.y));
            }
            Assert.Equal(State.Tickle2, StateOf());
            Do("release 0", "wait 1");
        });

        Assert.DoesNotContain("error", log);
        Assert.Equal(State.TickleEnd, StateOf());
    }

    [Fact]
    public void TooLittleRubbingEndsInIdleOnceTheVoiceIsOverAndTheButtonIsUp()
    {
        Summon();
        PointAt(Part("Tickle"));
        // Fifty frames of pressing without rubbing stays in Tickle1, and releasing then goes
        // straight to Idle without passing through TickleEnd.
        Do("press 0", "wait 50");
        Assert.Equal(State.Tickle1, StateOf());

        Do("release 0");
        Assert.Equal(State.Idle, StateOf());
    }
}
