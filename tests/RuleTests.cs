/*
 * Checks the ball, goal, shot and movement rules by resetting the scene with Start, placing
 * objects through Find and Arena.Surface, driving input strings through Arena.Play or Arena.Hold,
 * then asserting on fields of M and on body velocities. Helpers come from JobTests through the
 * static import.
 */
using UnityEngine;
using Xunit;
using static JobTests;

/// <summary>
/// The rules that the jobs rest on.
/// </summary>
public class RuleTests
{
    [Fact]
    public void Two_claims_go_to_the_longer_one_and_a_tie_keeps_the_last_holder()
    {
        Start();
        Find("Car1").position = Arena.Surface(4, 0f);
        Arena.Play("30");
        Find("Car0").position = Arena.Surface(-4, 0f);
        Arena.Play("40");
        Assert.Equal(new[] { 1, -1 }, M.holdsBall);
        Assert.Equal(-1, M.lastHold);

        // Start runs again so nothing from the first case carries over; both cars then sit at
        // equal distance with the ball centred between them.
        Start();
        Find("Car0").position = Arena.Surface(-4, 0f);
        Arena.Play("30");
        Find("Car0").position = Arena.Surface(-30, 0f);
        Arena.Play("0");
        Find("Car0").position = Arena.Surface(-4, 0f);
        Find("Car1").position = Arena.Surface(4, 0f);
        Find("Ball").position = Arena.Surface(0, 2.5f);
        Arena.Play("40");
        Assert.Equal(new[] { 1, -1 }, M.holdsBall);
        Assert.Equal(1, M.lastHold);
    }

    [Fact]
    public void A_goal_with_no_holder_scores_nothing_and_the_goal_stops_at_its_limits()
    {
        Start();
        // Goal 1 gets fixed sizes before the ball is placed at 135; the asserts expect no score
        // and the sizes left unchanged.
        M.goalWidth[1] = 2f;
        M.goalHeight[1] = 3f;
        Find("Ball").position = Arena.Surface(135, 2.5f);
        Arena.Play("1");
        Assert.Equal(0, M.score);
        Assert.Equal(0f, Find("Ball").position.z, 1);
        Assert.Equal(2f, M.goalWidth[1]);
        Assert.Equal(3f, M.goalHeight[1]);
    }

    [Fact]
    public void A_shot_pressed_out_of_range_is_dropped()
    {
        Start();
        // The press comes while Car0 has no ball, so once the ball reaches Car0 no shot follows
        // and both speeds stay low.
        Arena.Play("1 left ctrl");
        Arena.Play("0");
        BallToField("Car0");
        Arena.Play("5");
        Assert.True(Body("Ball").velocity.magnitude < 5f);
        Assert.True(Body("Car0").velocity.magnitude < 1f);
    }

    [Fact]
    public void A_long_press_gives_the_push_field_and_no_shot()
    {
        Start();
        BallToField("Car0");
        Arena.Play("30");
        // pushField is expected to be set during the hold and cleared by the next Play.
        Arena.Hold("20 left ctrl");
        Assert.True(M.pushField);
        Arena.Play("5");
        Assert.False(M.pushField);
        Assert.Equal(1, M.holdsBall[0]);
        Assert.True(Body("Car0").velocity.magnitude < 1f);
    }

    [Fact]
    public void Diagonal_input_is_scaled()
    {
        Start();
        Arena.Play("30 Vertical=1");
        float straight = Body("Car0").velocity.magnitude;
        // The comparison rounds both speeds to zero decimals.
        Start();
        Arena.Play("30 Vertical=1, Horizontal=1");
        Assert.Equal(straight, Body("Car0").velocity.magnitude, 0);
    }
}
