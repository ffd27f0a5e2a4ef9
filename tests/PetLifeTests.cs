/*
 * Drives one summoned pet frame by frame and checks its life: when an idle pet picks its next
 * state, wandering to a wall and stopping, walking to the pointer, falling and getting up, and
 * righting a tilt. Each test starts fresh through PetTest, summons a pet to rest on the floor,
 * then advances frames with Do("wait n") or RunUntil and reads state, position and skin transform
 * through PetTest's helpers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using State = CharacterManager.CharacterState;

public class PetLifeTests : PetTest
{
    [Fact]
    public void IdlePetPicksItsNextStateAfterItsVoiceAndThreeSeconds()
    {
        Summon();
        // The first frame past the voice + 3 s; every pick, whatever the roll, starts the wait again,
        // so a change comes only at a pick.
        int period = (int)Math.Round((Character().GetComponent<AudioSource>().clip.length + 3f) / Time.fixedDeltaTime) + 1;

        int frames = RunUntil(() => StateOf() != State.Idle, 20 * period);

        Assert.Contains(StateOf(), new[] { State.Wandering, State.MoveTowardMouse, State.Eat });
        // Passes when the change lands 0 to 2 frames after whole periods: with period 201, frames
        // of 200 or 202 pass, while 199 fails.
        Assert.InRange((frames + 1) % period, 0, 2);
    }

    [Fact]
    public void APetRestoredOnTheFloorWithNoClipOnItsSourceStillPicksItsNextState()
    {
        host.prefabs[0].GetComponent<AudioSource>().clip = null;
        PointAt(new Vector2(0f, -4.88f));

        int frames = 0;
        string log = Console(() =>
        {
            CharacterRosterManager.instance.AddNewCharacter("Momo", false);
            // Ends at the first state change or as soon as some clip is put on the source, within
            // 400 frames.
            frames = RunUntil(() => StateOf() != State.Idle || Character().GetComponent<AudioSource>().clip != null, 400);
        });

        Assert.DoesNotContain("error", log);
        // No clip counts as none long: the pick comes after the three seconds alone.
        Assert.InRange(frames, 150, 152);
    }

    [Fact]
    public void WanderingWalksAlongTheFloorTurnsBackAtAWallAndStandsStillOnceItStops()
    {
        Summon();
        float start = Position().x;
        Manager().ChangeState(State.Wandering);
        Do("wait 3");
        float direction = Position().x > start ? 1f : -1f;
        Skin().transform.position = new Vector2(8.5f * direction, Position().y);

        float farthest = 0f;
        RunUntil(() =>
        {
            farthest = Mathf.Abs(Position().x) > farthest ? Mathf.Abs(Position().x) : farthest;
            // Stops once the pet is half a unit back from its farthest point, that is, after it
            // has turned at the wall.
            return farthest - Mathf.Abs(Position().x) > 0.5f;
        }, 150);

        Assert.Equal(State.Wandering, StateOf());
        Assert.InRange(farthest, 9.35f, 9.41f);
        Assert.InRange(Position().y, -4.9f, -4.85f);

        // Idle leaves the walking speed on the body, as the wandering's own pick does; friction stops it.
        Manager().ChangeState(State.Idle, true, true);
        Do("wait 60");
        float stopped = Position().x;
        Do("wait 60");
        Assert.Equal(State.Idle, StateOf());
        Assert.Equal(stopped, Position().x, 3);
    }

    [Fact]
    public void MoveTowardMouseWalksToThePointerAndStopsWithinOneUnit()
    {
        Summon();
        PointAt(new Vector2(-2f, 0f));
        Manager().ChangeState(State.MoveTowardMouse);

        RunUntil(() => StateOf() != State.MoveTowardMouse, 150);

        Assert.Equal(State.Idle, StateOf());
        Assert.InRange(Position().x, -2.9f, -1f);
        Assert.True(Skin().transform.localScale.x > 0f, "faces left");
    }

    [Fact]
    public void PetWithNoFloorBelowFallsLandsRollsAndGetsUp()
    {
        Summon();
        Skin().transform.position = new Vector2(0f, 3f);
        var states = new List<State>();
        int rollingFrames = 0;

        RunUntil(() =>
        {
            // Records a state only when it differs from the last one, so states holds the sequence
            // of changes.
            if (states.Count == 0 || states[states.Count - 1] != StateOf()) states.Add(StateOf());
            if (StateOf() == State.Rolling) rollingFrames++;
            // Count > 1 skips the Idle the pet starts in, so the run ends at the Idle after
            // getting up.
            return states.Count > 1 && StateOf() == State.Idle;
        });

        Assert.Equal(new[] { State.Idle, State.Falling, State.Rolling, State.Recovering, State.Idle }, states);
        Assert.InRange(rollingFrames, 50, 53);
        Assert.InRange(Position().y, -4.9f, -4.85f);
    }

    [Fact]
    public void TiltedIdlePetRecoversUpright()
    {
        Summon();
        Skin().transform.rotation = Quaternion.Euler(0f, 0f, 40f);

        Do("wait 1");
        Assert.Equal(State.Recovering, StateOf());
        RunUntil(() => StateOf() == State.Idle, 500);

        // DeltaAngle wraps, so 359 counts as 1 degree off and passes.
        Assert.True(Mathf.Abs(Mathf.DeltaAngle(Skin().transform.eulerAngles.z, 0f)) < 2.5f);
        Do("wait 20");
        Assert.Equal(State.Idle, StateOf());
    }
}
