/*
 * Holds match-wide state in static fields shared by the player, ball and goal scripts, and handles
 * global keys, ball possession, the score display and VR switching. Awake creates the two-player
 * arrays before any Start runs, filling in input names, flags 1 and -1 and the starting goal
 * sizes, and it places the four arena walls. Each frame, Update settles who last held the ball,
 * which also picks one of three particle systems, and then handles at most one hotkey.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.XR;
using UnityEngine.XR.Management;

public class M : MonoBehaviour
{
    public static int score;
    /// <summary>
    /// restart is a frame countdown: goals and the R key set it to 5, and Ball decrements it each
    /// frame, resetting the ball while it is above zero.
    /// </summary>
    public static int restart;

    // 0 = nobody, otherwise the flag of the holding player
    public static int[] holdsBall;
    /// <summary>
    /// lastHold is the flag of the last player to hold the ball. It becomes 0 after more than a
    /// second with no holder, and goals also reset it to 0.
    /// </summary>
    public static int lastHold;

    public static float holdingTimer;
    public static string[] h, v, fire, jump;
    public static string[] fireButton, fireKey;
    
    public static bool pushField;
    /// <summary>
    /// flag gives each player's sign, 1 for player 0 and -1 for player 1, so 0 stays free to mean
    /// nobody in holdsBall and lastHold.
    /// </summary>
    public static int[] flag;

    // Arena Size
    public static float arenaWh = 54f;
    /// <summary>
    /// Half width along x and half length along z of the arena; the walls sit at these offsets, and
    /// Ball rebounds 2 units past them.
    /// </summary>
    public static float arenaHh = 140f;

    public static Vector3[] shotStartPos, WTarget;
    public static float[] dotVW, dotNW, ballInDistance;
    public static float[] heightOfJump;

    public static float[] goalWidth, goalHeight;
    public static bool[] isBot, shot, grounded;

    private ParticleSystem[] ps;

    public static bool sound = true;
    public static bool map = false;
    public static bool VR = false;

    [SerializeField] private GameObject XRRig = null, cam0 = null, cam1 = null, camM = null;
    [SerializeField] private Transform[] bound = null;

    private void Awake()
    {
        restart = 0;
        int numberOfPlayers = 2;

        holdsBall = new int[numberOfPlayers];         // has player the ball

        // Input Parameter
        h = new string[numberOfPlayers];
        v = new string[numberOfPlayers];
        fire = new string[numberOfPlayers];
        jump = new string[numberOfPlayers];

        h[0] = "Horizontal";
        v[0] = "Vertical";
        fire[0] = "Fire1";
        jump[0] = "Jump";
        h[1] = "Horizontal2";
        v[1] = "Vertical2";
        fire[1] = "Fire1Pl2";
        jump[1] = "JumpPl2";

        fireButton = new string[numberOfPlayers];
        fireButton[0] = "joystick 1 button 0";
        fireButton[1] = "joystick 2 button 0";
        fireKey = new string[numberOfPlayers];
        fireKey[0] = "left ctrl";
        fireKey[1] = "right ctrl";

        flag = new int[numberOfPlayers];
        flag[0] = 1;
        flag[1] = -1;

        shotStartPos = new Vector3[numberOfPlayers];    // here you started the last shot for goal correction 
        WTarget = new Vector3[numberOfPlayers];
        dotVW = new float[numberOfPlayers];
        dotNW = new float[numberOfPlayers];
        ballInDistance = new float[numberOfPlayers];
        heightOfJump = new float[numberOfPlayers];

        goalWidth = new float[numberOfPlayers];
        goalWidth[0] = 6.5f;
        goalWidth[1] = 6.5f;
        goalHeight = new float[numberOfPlayers];
        goalHeight[0] = 0f;
        goalHeight[1] = 0f;

        isBot = new bool[numberOfPlayers];
        shot = new bool[numberOfPlayers];
        grounded = new bool[numberOfPlayers];

        ps = new ParticleSystem[3];
        ps[0] = GameObject.Find("PS0").GetComponent<ParticleSystem>();
        ps[1] = GameObject.Find("PS1").GetComponent<ParticleSystem>();
        ps[2] = GameObject.Find("PSBase2").GetComponent<ParticleSystem>();


        // The walls go at height 200 on the +z, +x, -z and -x sides.
        float wallScaleHeight = 200f;
        bound[0].position = new Vector3(0, wallScaleHeight, arenaHh);
        bound[1].position = new Vector3(arenaWh, wallScaleHeight, 0);
        bound[2].position = new Vector3(0, wallScaleHeight, -arenaHh);
        bound[3].position = new Vector3(-arenaWh, wallScaleHeight, 0);

    }

    void Start()
    {
        
    }

    void Update()
    {
        ArbiterBallPosession();

        if (Input.GetKey(KeyCode.Escape))
        {
            Application.Quit();
        }
        
        // R restarts the ball and resets both goals to their starting size; only the first
        // matching key in this chain is handled each frame.
        if(Input.GetKeyUp(KeyCode.R))
        {
            restart = 5;
            goalHeight[0] = 0f;
            goalHeight[1] = 0f;
            goalWidth[0] = 6.5f;
            goalWidth[1] = 6.5f;
        } else if(Input.GetKeyUp(KeyCode.M))
        {
            sound = !sound;
        } else if(Input.GetKeyUp("1"))
        {
            isBot[0] = !isBot[0];
        }else if(Input.GetKeyUp("2"))
        {
            isBot[1] = !isBot[1];
        }
        else if (Input.GetKeyUp(KeyCode.C))
        {
            map = !map;
            if (map)
            {
                camM.SetActive(true);
                // With the map on, both player cameras shrink to the left 75% of the screen and
                // keep the top and bottom halves.
                cam0.GetComponent<Camera>().rect = new Rect(0,0.5f,0.75f,0.5f);
                cam1.GetComponent<Camera>().rect = new Rect(0,0f, 0.75f, 0.5f);
            } else {
                cam0.GetComponent<Camera>().rect = new Rect(0, 0.5f, 1f, 0.5f);
                cam1.GetComponent<Camera>().rect = new Rect(0, 0f, 1f, 0.5f);
                camM.SetActive(false);
            }
        }
        else if (Input.GetKeyUp(KeyCode.V))
        {
            VR = !VR;
            ManageVR();
        }
    }

    /// <summary>
    /// If both players count as holding, the one with more time in range becomes lastHold, and a
    /// tie leaves it unchanged. Any holding refills the one-second timer; once it runs out with no
    /// holder, lastHold becomes 0.
    /// </summary>
    private void ArbiterBallPosession()
    {
        if ((holdsBall[0] != 0) && (holdsBall[1] != 0))
        {

            if (ballInDistance[0] > ballInDistance[1])
            {
                lastHold = flag[0];
            }
            else if (ballInDistance[0] < ballInDistance[1])
            {
                lastHold = flag[1];
            }

            holdingTimer = 1f;
        }
        else if (holdsBall[0] != 0)
        {
            lastHold = flag[0];
            holdingTimer = 1f;
        }
        else if (holdsBall[1] != 0)
        {
            lastHold = flag[1];
            holdingTimer = 1f;
        }
        else
        {
            if(holdingTimer < 0)
            {
                lastHold = 0;
                holdingTimer = 1;
            } else
            {
                holdingTimer -= Time.deltaTime;
            }
        }

        // Plays only the particle system for the current lastHold and clears the other two; the
        // isPlaying checks stop a running system from being restarted every frame.
        if (lastHold == flag[0] && !ps[0].isPlaying)
        {
            ps[0].Play();
            ps[1].Stop(false, ParticleSystemStopBehavior.StopEmittingAndClear);
            ps[2].Stop(false, ParticleSystemStopBehavior.StopEmittingAndClear);
        } else if (lastHold == flag[1] && !ps[1].isPlaying)
        {
            ps[0].Stop(false, ParticleSystemStopBehavior.StopEmittingAndClear);
            ps[1].Play();
            ps[2].Stop(false, ParticleSystemStopBehavior.StopEmittingAndClear);
        } else if(lastHold == 0 && !ps[2].isPlaying)
        {
            ps[0].Stop(false, ParticleSystemStopBehavior.StopEmittingAndClear);
            ps[1].Stop(false, ParticleSystemStopBehavior.StopEmittingAndClear);
            ps[2].Play();
        }
        
    }

    /// <summary>
    /// Enabling turns off the three flat cameras and starts the XR subsystems before activating the
    /// rig. Disabling reverses this and brings back the map camera only if map is on.
    /// </summary>
    private void ManageVR()
    {
        if(VR)
        {
            cam0.SetActive(false);
            cam1.SetActive(false);
            camM.SetActive(false);

            XRSettings.enabled = true;

            XRGeneralSettings.Instance.Manager.StartSubsystems();
            XRRig.SetActive(true);
            XRSettings.LoadDeviceByName("oculus display");
            Debug.Log("VR Device:" + XRSettings.loadedDeviceName);
        }
        else
        {
            Debug.Log("VR Device:" + XRSettings.loadedDeviceName);
            XRRig.SetActive(false);
            XRSettings.LoadDeviceByName("");
            XRGeneralSettings.Instance.Manager.StopSubsystems();
            XRSettings.enabled = false;
            cam0.SetActive(true);
            cam1.SetActive(true);
            if (map) {
                camM.SetActive(true);
            }
        }
    }

    void OnGUI()
    {
        // Font size and area scale with the screen: a 1920-wide screen gives size 64 and a
        // 192-wide box centred at the top.
        GUI.skin.label.fontSize = Screen.width / 30;
        GUI.skin.label.alignment = TextAnchor.MiddleCenter;
        GUILayout.BeginArea(new Rect(Screen.width / 2 - (Screen.width / 20), 10, Screen.width / 10, Screen.height / 10));
        GUILayout.Label(score.ToString());
        GUILayout.EndArea();
    }

}
