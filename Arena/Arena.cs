using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

/// <summary>
/// The engine's part on a console: builds the arena from src/'s components, runs its frames on
/// typed input and prints what the screen shows, one status line after each input line.
/// </summary>
public static class Arena
{
    static int frame;

    const int groundLayer = 8;
    const float planetRadius = 300f;
    const float carMass = 250f;

    static readonly HashSet<MonoBehaviour> awoken = new HashSet<MonoBehaviour>();
    static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();

    static void Main()
    {
        Build();
        string line;
        while (!Application.isQuitting && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            if (Play(line))
            {
                Console.WriteLine(Status());
            }
            else
            {
                Console.WriteLine("skipped, no frame count: " + line);
            }
        }
    }

    /// <summary>
    /// Builds the scene that src/ looks up, then wakes and starts it.
    /// </summary>
    public static void Build()
    {
        GameObject.all.Clear();
        awoken.Clear();
        started.Clear();
        frame = 0;
        Application.isQuitting = false;
        // Numbers print with a point, whatever the machine's language.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Input.NextFrame(new Dictionary<string, float>(), new HashSet<string>());

        // M comes first, so that its keys act before the others read them in a frame.
        M m = Make("M", Vector3.zero).AddComponent<M>();

        GameObject middle = Make("Middle", new Vector3(0, -planetRadius, 0));
        middle.tag = "Planet";
        middle.layer = groundLayer;
        middle.AddComponent<SphereCollider>().radius = planetRadius;
        middle.AddComponent<GravityAttractor>().groundedMask = 1 << groundLayer;

        // A little off the cars' line: with the ball exactly behind a car, Rotofoil picks no turn.
        GameObject ball = Make("Ball", Surface(0, 2.5f) + new Vector3(0.3f, 0, 0));
        Rigidbody ballBody = ball.AddComponent<Rigidbody>();
        ballBody.mass = 0.5f;
        ballBody.drag = 1f;
        Set(ball.AddComponent<GravityBody>(), "isGravitating", true);
        ball.AddComponent<Ball>();
        Make("Plasmorb", Vector3.zero).transform.parent = ball.transform;

        Car(0, -30f, 0f);
        Car(1, 30f, 180f);
        Goal("Goal+", -130f);
        Goal("Goal-", 130f);

        foreach (string name in new[] { "PS0", "PS1", "PSBase2" })
        {
            Make(name, Vector3.zero).AddComponent<ParticleSystem>();
        }

        Set(m, "cam0", Camera("cam0", new Rect(0, 0.5f, 1f, 0.5f)));
        Set(m, "cam1", Camera("cam1", new Rect(0, 0f, 1f, 0.5f)));
        GameObject camM = Camera("camM", new Rect(0.75f, 0f, 0.25f, 1f));
        camM.SetActive(false);
        Set(m, "camM", camM);

        GameObject rig = Make("XRRig", Surface(0, 10f));
        rig.AddComponent<VRControl>();
        rig.SetActive(false);
        Set(m, "XRRig", rig);
        // Off at start, as VRControl's SetActive(true) expects, so the score shows only in VR.
        GameObject score = Make("VRScore", Surface(0, 20f));
        score.AddComponent<TextMesh>();
        score.SetActive(false);

        Transform[] bound = new Transform[4];
        for (int i = 0; i < bound.Length; i++)
        {
            bound[i] = Make("Wall" + i, Vector3.zero).transform;
        }
        Set(m, "bound", bound);

        Wake();
    }

    static GameObject Make(string name, Vector3 position, float yaw = 0f)
    {
        GameObject made = new GameObject(name);
        made.transform.position = position;
        made.transform.rotation = Quaternion.Euler(0f, yaw, 0f);
        return made;
    }

    // A point the given height above the planet's ground, straight above the line x = 0.
    public static Vector3 Surface(float z, float height) =>
        new Vector3(0f, Mathf.Sqrt(planetRadius * planetRadius - z * z) - planetRadius + height, z);

    // Sets a serialized field, as the scene file would.
    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .SetValue(target, value);
    }

    static GameObject Camera(string name, Rect rect)
    {
        GameObject cam = Make(name, Vector3.zero);
        cam.AddComponent<Camera>().rect = rect;
        return cam;
    }

    static void Car(int player, float z, float yaw)
    {
        GameObject car = Make("Car" + player, Surface(z, 0f), yaw);
        Rigidbody body = car.AddComponent<Rigidbody>();
        body.mass = carMass;
        body.drag = 1.33f;
        // Scaled by mass, so that the pull is 9.8 m/s².
        Set(car.AddComponent<GravityBody>(), "gravityMod", carMass);

        FirstPersonController drive = car.AddComponent<FirstPersonController>();
        drive.jumpForce = 120000f;
        drive.groundedMask = 1 << groundLayer;
        Set(drive, "player", player);
        Set(drive, "srcDrive", car.AddComponent<AudioSource>());

        Rotofoil rotofoil = car.AddComponent<Rotofoil>();
        Set(rotofoil, "player", player);
        Set(rotofoil, "rotHelper", Make("RotHelper" + player, Vector3.zero).transform);
        Set(rotofoil, "src", car.AddComponent<AudioSource>());
        Set(rotofoil, "turn", new AudioClip());

        EnergyField field = car.AddComponent<EnergyField>();
        Set(field, "player", player);
        Set(field, "src", car.AddComponent<AudioSource>());
        Set(field, "fire", new AudioClip());
    }

    // Turned 90 degrees about Y, so that the posts E and W span X.
    static void Goal(string name, float z)
    {
        GameObject goal = Make(name, Surface(z, 2.5f), 90f);
        goal.AddComponent<Goal>();
        foreach (string part in new[] { "E", "W", "S", "Sp" })
        {
            Make(part, Vector3.zero).transform.parent = goal.transform;
        }
    }

    /// <summary>
    /// Runs one typed line: "N item, item, ..." holds the items for N frames, then one frame runs
    /// with nothing held, so that a press ends within its line. False when the line doesn't start
    /// with a frame count.
    /// </summary>
    public static bool Play(string line)
    {
        if (!Hold(line)) return false;
        if (!Application.isQuitting)
        {
            Frame(new Dictionary<string, float>(), new HashSet<string>());
        }
        return true;
    }

    /// <summary>
    /// The frames of a typed line, its items still held at the end: "Name=value" sets an axis, any
    /// other item holds that key or button.
    /// </summary>
    public static bool Hold(string line)
    {
        string[] parts = line.Split(' ', 2);
        if (!int.TryParse(parts[0], out int frames)) return false;

        Dictionary<string, float> axes = new Dictionary<string, float>();
        HashSet<string> held = new HashSet<string>();
        foreach (string item in parts.Length > 1 ? parts[1].Split(',') : new string[0])
        {
            string[] axis = item.Split('=');
            if (axis.Length == 2 && float.TryParse(axis[1], out float value))
            {
                axes[axis[0].Trim()] = value;
            }
            else if (item.Trim().Length > 0)
            {
                held.Add(item.Trim());
            }
        }

        for (int i = 0; i < frames && !Application.isQuitting; i++)
        {
            Frame(axes, held);
        }
        return true;
    }

    /// <summary>
    /// One frame as the engine runs it: FixedUpdate, the physics step, Update, OnGUI.
    /// </summary>
    static void Frame(Dictionary<string, float> axes, HashSet<string> held)
    {
        Input.NextFrame(axes, held);
        Wake();
        Call("FixedUpdate");
        Physics.Simulate(Time.fixedDeltaTime);
        Call("Update");
        Call("OnGUI");
        frame++;
    }

    // Awake of every active behaviour not yet woken, then Start, for the scene and for an object
    // switched on later.
    static void Wake()
    {
        foreach (MonoBehaviour behaviour in GameObject.FindObjectsOfType<MonoBehaviour>())
        {
            if (awoken.Add(behaviour)) Invoke(behaviour, "Awake");
        }
        foreach (MonoBehaviour behaviour in GameObject.FindObjectsOfType<MonoBehaviour>())
        {
            if (started.Add(behaviour)) Invoke(behaviour, "Start");
        }
    }

    // An object switched off during the pass gets no further calls.
    static void Call(string method)
    {
        foreach (MonoBehaviour behaviour in GameObject.FindObjectsOfType<MonoBehaviour>())
        {
            if (behaviour.gameObject.activeInHierarchy && started.Contains(behaviour)) Invoke(behaviour, method);
        }
    }

    static void Invoke(MonoBehaviour behaviour, string method)
    {
        MethodInfo info = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        try
        {
            info?.Invoke(behaviour, null);
        }
        catch (TargetInvocationException e)
        {
            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
    }

    /// <summary>
    /// The screen of this console host in one line.
    /// </summary>
    static string Status()
    {
        string status =
            $"frame={frame} score={GUILayout.lastLabel} ball={At("Ball")} car0={At("Car0")} car1={At("Car1")} " +
            $"holds={M.holdsBall[0]},{M.holdsBall[1]} last={M.lastHold} " +
            $"goal+={M.goalWidth[0]}/{M.goalHeight[0]} goal-={M.goalWidth[1]}/{M.goalHeight[1]} " +
            $"sound={On(M.sound)} bots={On(M.isBot[0])},{On(M.isBot[1])} map={On(M.map)} vr={On(M.VR)}";
        // With VR on, the headset's view is where the rig stands.
        return M.VR ? status + " rig=" + At("XRRig") : status;
    }

    static string At(string name)
    {
        Vector3 p = GameObject.Find(name).transform.position;
        return $"{p.x:F1},{p.y:F1},{p.z:F1}";
    }

    static string On(bool on) => on ? "on" : "off";
}
