/*
 * Drives the game through Arena's typed-line entry points, with one fact per behaviour. Each test
 * calls Start to reset the statics it reads and rebuild the scene, places objects or sets
 * velocities directly, runs frames with Arena.Play or Arena.Hold, then asserts on positions,
 * velocities, sound sources, particle systems, the last GUI label and statics. Play ends every
 * line with one empty frame, so a key typed on a line is both pressed and released within it. Hold
 * leaves the items held, for checks made while input is still down. Objects are looked up by name
 * through GameObject.Find, which sees active objects only, and the camera and VR tests rely on
 * that to tell what was switched off.
 */
using UnityEngine;
using UnityEngine.XR;
using Xunit;

// The game keeps its state in statics, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job of shared/JOBS.md, each on a newly built arena driven by typed lines.
/// </summary>
public class JobTests
{
    // A new program start: statics as the game begins with them, then the arena built.
    internal static void Start()
    {
        // Arena.Build clears the object list, the wake sets, the frame count, the quit flag and
        // the input, but not these, so a value changed by one test would carry into the next
        // without this reset.
        M.score = 0;
        M.lastHold = 0;
        M.holdingTimer = 0;
        M.pushField = false;
        M.sound = true;
        M.map = false;
        M.VR = false;
        Arena.Build();
    }

    /// <summary>
    /// Throws a NullReferenceException for an inactive or absent object, since GameObject.Find
    /// gives null for both.
    /// </summary>
    internal static Transform Find(string name) => GameObject.Find(name).transform;
    internal static Rigidbody Body(string name) => GameObject.Find(name).GetComponent<Rigidbody>();

    // Puts the ball where the car's field holds it: 3 ahead and 1 up.
    internal static void BallToField(string car)
    {
        // The car's own forward and up are used, so on the curved planet the ball sits along the
        // car's tilt, not along world axes.
        Find("Ball").position = Find(car).position + Find(car).forward * 3 + Find(car).up;
    }

    // Each car has three sources, made in the order drive, turn, fire.
    internal static AudioSource Sound(int car, int source) => GameObject.FindObjectsOfType<AudioSource>()[car * 3 + source];

    /// <summary>
    /// Distance from the planet's centre less its radius of 300, so a car resting on the ground
    /// reads about 0.
    /// </summary>
    internal static float Height(string name) =>
        (Find(name).position - Find("Middle").position).magnitude - 300f;

    [Fact]
    public void Start_a_match()
    {
        Start();
        // Checked before any frame: Build's wake pass has already run every Awake and Start.
        Assert.True(Sound(0, 0).isPlaying);
        Arena.Play("1");
        Assert.Equal("0", GUILayout.lastLabel);
        Assert.True(Find("PSBase2").GetComponent<ParticleSystem>().isPlaying);
        // Assert.Equal compares the struct's fields exactly, with no tolerance, so each wall must
        // sit at exactly these values.
        Assert.Equal(new Vector3(0, 200, 140), Find("Wall0").position);
        Assert.Equal(new Vector3(54, 200, 0), Find("Wall1").position);
        Assert.Equal(new Vector3(0, 200, -140), Find("Wall2").position);
        Assert.Equal(new Vector3(-54, 200, 0), Find("Wall3").position);
    }

    [Fact]
    public void Drive_both_cars_and_jump()
    {
        Start();
        // The cars start at z = -30 and 30 facing each other, so 100 frames of 0.02 s, 2 s in all,
        // must bring each at least 10 toward the centre without passing it.
        Arena.Play("100 Vertical=1, Vertical2=1");
        Assert.InRange(Find("Car0").position.z, -20f, 0f);
        Assert.InRange(Find("Car1").position.z, 0f, 20f);
        Assert.InRange(Body("Car0").velocity.magnitude, 10f, 20f);

        Arena.Play("100");
        Arena.Play("1 Jump");
        float top = 0;
        for (int i = 0; i < 60; i++)
        {
            // A count of zero runs no held frame, and Play then runs its one empty frame, so each
            // pass advances exactly one frame.
            Arena.Play("0");
            top = System.Math.Max(top, Height("Car0"));
        }
        Assert.True(top > 1.3f);
        Assert.True(Height("Car0") < 0.1f);
    }

    [Fact]
    public void Drive_sound_follows_input_and_mutes()
    {
        Start();
        AudioSource drive = Sound(0, 0);
        // Hold rather than Play, so Vertical is still held in the last frame when the sound is
        // read; Play's trailing empty frame stops it, as the next check shows.
        Arena.Hold("20 Vertical=1");
        Assert.True(drive.isPlaying);
        Assert.Equal(Body("Car0").velocity.magnitude * 0.05f, drive.pitch, 3);
        Arena.Play("1");
        Assert.False(drive.isPlaying);

        // m is held for five frames and let go in the sixth, while Vertical stays held throughout,
        // so the silence can come only from the mute.
        Arena.Hold("5 Vertical=1, m");
        Arena.Hold("1 Vertical=1");
        Assert.False(M.sound);
        Assert.False(drive.isPlaying);
    }

    [Fact]
    public void Car_turns_toward_the_ball()
    {
        Start();
        // Car0 starts at yaw 0 facing +z, so a ball 10 to its right lies along +x and a quarter
        // turn toward it brings forward.x near 1.
        Find("Ball").position = Find("Car0").position + Find("Car0").right * 10 + Find("Car0").up * 2.5f;
        Arena.Play("40");
        Assert.True(Find("Car0").forward.x > 0.9f);
        Assert.True(M.dotVW[0] > 0.9f);
        Assert.True(Sound(0, 1).isPlaying);
    }

    [Fact]
    public void Gravity_stands_cars_up_and_the_ball_hovers()
    {
        Start();
        // Dropped from 6 up, the ball must settle within 0.2 of 2.5 after 500 frames, 10 s; a dot
        // product above 0.999 keeps Car0's up within about 2.6 degrees of the planet's outward
        // normal.
        Find("Ball").position = Arena.Surface(0, 6f);
        Arena.Play("500");
        Assert.InRange(Height("Ball"), 2.3f, 2.7f);
        Vector3 up = (Find("Car0").position - Find("Middle").position).normalized;
        Assert.True(Vector3.Dot(Find("Car0").up, up) > 0.999f);
    }

    [Fact]
    public void Catch_and_hold_the_ball()
    {
        Start();
        BallToField("Car0");
        Arena.Play("30");
        Assert.Equal(1, M.holdsBall[0]);
        Assert.Equal(1, M.lastHold);
        Assert.True(Find("PS0").GetComponent<ParticleSystem>().isPlaying);
        Assert.False(Find("PSBase2").GetComponent<ParticleSystem>().isPlaying);

        // Moved 60 along z, the ball is out of reach of the field; lastHold keeps its value past
        // the end of the hold and is back to 0 twenty frames later.
        Find("Ball").position = Arena.Surface(60, 2.5f);
        Arena.Play("40");
        Assert.Equal(0, M.holdsBall[0]);
        Assert.Equal(1, M.lastHold);
        Arena.Play("20");
        Assert.Equal(0, M.lastHold);
    }

    [Fact]
    public void Shoot_the_held_ball()
    {
        Start();
        BallToField("Car0");
        Arena.Play("30");
        // Read after the catch, so the difference measures the shot alone.
        float before = Body("Car0").velocity.z;
        Arena.Play("1 left ctrl");
        // One more frame, so a physics step runs before the velocities are read.
        Arena.Play("0");
        Assert.True(Body("Ball").velocity.z > 20f);
        // A recoil, not a hurl: the ball's push, ten times, on a car five hundred times heavier.
        Assert.InRange(Body("Car0").velocity.z - before, -1f, -0.5f);
        Assert.Equal(0, M.holdsBall[0]);
        Assert.True(Sound(0, 2).isPlaying);
    }

    [Fact]
    public void Score_a_goal()
    {
        Start();
        // Goal- stands at z = 130, so the car starts 15 short of it, and the 60 frames give it
        // time to catch the ball before the shot.
        Find("Car0").position = Arena.Surface(115, 0f);
        BallToField("Car0");
        Arena.Play("60");
        Arena.Play("1 left ctrl");
        Arena.Play("50");
        Assert.Equal(1, M.score);
        Assert.Equal("1", GUILayout.lastLabel);
        Assert.Equal(6f, M.goalWidth[1]);
        Assert.Equal(0.25f, M.goalHeight[1]);
        // The goal's 90-degree yaw turns its local z to world x, so the post's local z is the new
        // width of 6.
        Assert.Equal(6f, Find("Goal-").Find("W").localPosition.z);
        // A precision of 1 rounds to one decimal place: Car0 must be back at Build's start, z =
        // -30, and the ball at z = 0.
        Assert.Equal(Arena.Surface(-30, 0f).z, Find("Car0").position.z, 1);
        Assert.Equal(0f, Find("Ball").position.z, 1);
    }

    [Fact]
    public void Goals_swing_and_turn_back()
    {
        Start();
        float least = 0, most = 0;
        for (int i = 0; i < 60; i++)
        {
            // 60 samples of 19 frames each, 1140 frames or 22.8 s, over which the tilt of each
            // goal must reach about 5 degrees, Goal+ one way and Goal- the other.
            Arena.Play("19");
            least = System.Math.Min(least, Tilt("Goal+"));
            most = System.Math.Max(most, Tilt("Goal-"));
        }
        Assert.InRange(least, -5.2f, -4.8f);
        Assert.InRange(most, 4.8f, 5.2f);
        // At the end each goal leans the other way by more than 1 degree, so the swing has turned
        // back rather than stopping at its limit.
        Assert.True(Tilt("Goal+") > 1f && Tilt("Goal-") < -1f);
    }

    static float Tilt(string goal)
    {
        float x = Find(goal).rotation.eulerAngles.x;
        // eulerAngles lies in 0..360, so 355 becomes -5 while small positive tilts stay as they
        // are.
        return x > 180 ? x - 360 : x;
    }

    [Fact]
    public void Ball_and_cars_stay_in_the_arena()
    {
        Start();
        Vector3 side = Arena.Surface(50, 2.5f);
        // side's z is used as x: the planet is the same all around its vertical axis, so this is
        // 50 along x at ball height.
        Find("Ball").position = new Vector3(side.z, side.y, 0);
        Body("Ball").velocity = new Vector3(60, 0, 0);
        Find("Car1").position = new Vector3(side.z, side.y - 2.5f, 30);
        Body("Car1").velocity = new Vector3(60, 0, 0);
        Arena.Play("10");
        // Moving outward at 60 from x = 50, 10 frames (0.2 s) would carry each about 12 further if
        // nothing stopped them; instead they must stay inside and be moving back.
        Assert.True(Find("Ball").position.x <= 56f && Body("Ball").velocity.x < 0);
        Assert.True(Find("Car1").position.x <= 54f && Body("Car1").velocity.x < 0);
    }

    [Fact]
    public void Bot_drives_to_the_ball()
    {
        Start();
        // One frame holding the key named "1", then the empty frame.
        Arena.Play("1 1");
        Assert.True(M.isBot[0]);
        Arena.Play("100");
        // Car0 starts at z = -30, so it must have covered at least 15 toward the centre in 100
        // frames.
        Assert.True(Find("Car0").position.z > -15f);
    }

    [Fact]
    public void Round_and_view_keys()
    {
        Start();
        // Set away from their start values, so that pressing r can be seen to restore them.
        M.goalWidth[1] = 4f;
        M.goalHeight[1] = 1f;
        Arena.Play("60 Vertical=1");
        Arena.Play("1 r");
        Assert.Equal(Arena.Surface(-30, 0f), Find("Car0").position);
        Assert.Equal(6.5f, M.goalWidth[1]);
        Assert.Equal(0f, M.goalHeight[1]);

        Arena.Play("1 c");
        Assert.True(GameObject.Find("camM").activeSelf);
        Assert.Equal(0.75f, Find("cam0").GetComponent<Camera>().rect.width);
        Arena.Play("1 c");
        // GameObject.Find skips inactive objects, so null means camM is switched off.
        Assert.Null(GameObject.Find("camM"));
        Assert.Equal(1f, Find("cam1").GetComponent<Camera>().rect.width);

        Arena.Play("1 escape");
        // Application.Quit only sets this flag, which the test reads directly.
        Assert.True(Application.isQuitting);
    }

    [Fact]
    public void VR_mode_on_and_off()
    {
        Start();
        Arena.Play("1 v");
        Assert.True(XRSettings.enabled);
        Assert.Equal("oculus display", XRSettings.loadedDeviceName);
        Assert.Null(GameObject.Find("cam0"));

        M.score = 3;
        // Hold splits items on commas only, so "Horizontal Right=1" is read as an axis and "Debug
        // Next", trimmed, as a held button.
        Arena.Play("25 Horizontal Right=1, Debug Next");
        Assert.Equal("3", Find("VRScore").GetComponent<TextMesh>().text);
        // 25 frames, 0.5 s, move the rig 0.5 along -x and 0.5 up from its start at Surface(0, 10),
        // each checked to two decimal places.
        Assert.Equal(-0.5f, Find("XRRig").position.x, 2);
        Assert.Equal(Arena.Surface(0, 10.5f).y, Find("XRRig").position.y, 2);
        Arena.Play("25 Debug Horizontal=1");
        Assert.Equal(30f, Find("XRRig").rotation.eulerAngles.y, 1);

        Arena.Play("1 v");
        Assert.False(XRSettings.enabled);
        // The rig is inactive again, so Find gives null, while both player cameras are active once
        // more.
        Assert.Null(GameObject.Find("XRRig"));
        Assert.NotNull(GameObject.Find("cam0"));
        Assert.NotNull(GameObject.Find("cam1"));
    }
}
