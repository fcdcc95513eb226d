/*
 * Moves one player with rigidbody forces, taking input from its axes or from a simple bot. It also
 * handles jumping, a fire key that tells taps from holds, and the drive sound. Update reads input,
 * sets M.grounded from a downward ray, and writes shot and push-field requests into M. FixedUpdate
 * turns the stored inputX, inputY and jump into forces. Inputs, AIMove's decisions included, only
 * change while grounded, so in the air the last values keep pushing.
 */
using UnityEngine;

[RequireComponent(typeof(GravityBody))]
public class FirstPersonController : MonoBehaviour {
    public float jumpForce = 220f;
    public LayerMask groundedMask;

    [SerializeField] private AudioSource srcDrive = null;    // drive loop

    // System
    Vector3 moveAmount;
    Vector3 smoothMoveVelocity;
    float verticalLookRotation;

    private Rigidbody rb;
    private float inputX;
    private float inputY;

    [SerializeField] private float moveForce = 5000f;       // press pressure of the input keys
    [SerializeField] private float levelMod = 0.1f;         // reaction time of bot

    private float modHold = 0.75f;                          // speed reduction for holding the ball

    private Transform goal;
    [SerializeField] private int player;
    [SerializeField] private bool isBotSwitch;

    private int otherPlayer;
    private bool jump;
    private float decisiontime;
    private float keyDownTime;

    void Start()
    {
        if (isBotSwitch)
        {
            // This only turns bot mode on; a false switch leaves whatever M.isBot already holds.
            M.isBot[player] = true;
        }

        if (player == 0){
            goal = GameObject.Find("Goal-").transform;
            otherPlayer = 1;
        }else{
            goal = GameObject.Find("Goal+").transform;
            otherPlayer = 0;
        }

        rb = GetComponent<Rigidbody>();

        srcDrive.Play();
    }

    void Update()
    {

        // The jump is latched here and consumed in FixedUpdate only when grounded, so a press in
        // the air stays pending until landing.
        if (Input.GetButtonDown(M.jump[player]))
        {
            jump = true;
        }

        RaycastHit groundRay;
        // A miss leaves the hit distance 0, so only a hit can count as grounded.
        bool groundHit = Physics.Raycast(new Ray(transform.position, -transform.up), out groundRay, 5, groundedMask);
        
        //grounded check
        if (groundHit && groundRay.distance < 1.3f)
        {
            M.grounded[player] = true;
        }
        else
        {
            M.grounded[player] = false;
        }

        // hold modifier
        if (M.holdsBall[player] == M.flag[player])
        {
            modHold = 0.75f;
        } else
        {
            modHold = 1f;
        }

        if (!M.isBot[player])
        {
            if (Input.GetKeyUp(M.fireButton[player]) || Input.GetKeyUp(M.fireKey[player]))
            {
                // A release within 0.3 s of holding is a tap. It requests a shot, which
                // EnergyField clears at its next physics step, and stores the ground-ray distance
                // for the ball's hover height.
                if(keyDownTime < 0.3f)
                {
                    M.shot[player] = true;
                    M.heightOfJump[player] = groundRay.distance;
                }
                keyDownTime = 0;
                // Cleared by the release only, so the other player's idle keys don't end this hold.
                M.pushField = false;
            } else if (Input.GetKey(M.fireButton[player]) || Input.GetKey(M.fireKey[player]))
            {
                keyDownTime += Time.deltaTime;
                // Holding longer than 0.3 s turns on the shared push field, which EnergyField uses
                // to drag the ball along.
                if(keyDownTime > 0.3)
                {
                    M.pushField = true;
                }
            }
        }
            
        if (M.grounded[player])
        {

            // Input
            if (!M.isBot[player])
            {
                inputX = Input.GetAxisRaw(M.h[player]);
                inputY = Input.GetAxisRaw(M.v[player]);
            }
            else
            {
                AIMove();
            }
        }

        // circular restrain
        if(Mathf.Abs(inputY) + Mathf.Abs(inputX) > 1.5)
        {
            inputY *= 0.707f;
            inputX *= 0.707f;
        }


        if (M.sound)
        {
            if ((inputX != 0) || (inputY != 0))
            {
                if (!srcDrive.isPlaying)
                {
                    srcDrive.Play();
                }
            }
            else if ((inputX == 0) && (inputY == 0) && (srcDrive.isPlaying))
            {
                srcDrive.Stop();
            }

            // Pitch rises by 0.05 per unit of speed, so speed 10 gives 0.5 and speeds of 20 or
            // more give 1.
            float vMod = Mathf.Abs(rb.velocity.magnitude);
            if (vMod > 0)
            {
                srcDrive.pitch = Mathf.Clamp(vMod * 0.05f, 0.01f, 1f);
            }
        } else 
        {
            if (srcDrive.isPlaying)
            {
                srcDrive.Stop();
            }
        }
        
    }

    void FixedUpdate()
    {
        // Apply movement to rigidbody 
        rb.AddForce((transform.forward * inputY + transform.right * inputX)* moveForce* modHold);

        if (jump == true && M.grounded[player])
        {
            rb.AddForce(transform.up * jumpForce);
            jump = false;
        }

        // In the air, an extra downward pull of 3% of jumpForce is added each step; 220 gives 6.6.
        if (!M.grounded[player])
        {
            rb.AddForce(-transform.up * jumpForce * 0.03f);
        }
    }

    /// <summary>
    /// Sets inputX, inputY, jump and shot for a bot, but only once decisiontime is below zero. It
    /// then waits a random time between levelMod and 0.1 plus twice levelMod; with 0.1 that is 0.1
    /// to 0.3 s.
    /// </summary>
    private void AIMove()
    {
        if (decisiontime < 0)
        {
            float distanceZ = Mathf.Abs(goal.position.z - transform.position.z);
            float distanceX = Mathf.Abs(goal.position.x - transform.position.x);

            if (M.holdsBall[player] == 0)
            {
                // go to ball
                inputY = M.dotVW[player];
                if (M.dotVW[player] < 0.99f) inputX = -M.dotNW[player] * 2;

                // Random.Range(0, 10) returns 0 to 9, so there is a 20% chance per decision to
                // shoot when both players have the ball in range.
                if (Random.Range(0, 10) < 2 && M.ballInDistance[player] > 0 && M.ballInDistance[otherPlayer] > 0)
                {
                    // attack
                    M.shot[player] = true;
                }

            }
            else
            {
                // go to goal
                if (distanceZ > 4)
                {
                    // forward
                    inputY = 1f;
                    // Within 90 units along z and inside the opponent's goal width there is a 50%
                    // chance to shoot, jumping first if that goal is taller than 1.7.
                    if (distanceZ < 90 && distanceX < M.goalWidth[otherPlayer] && Random.Range(0, 10) < 5) 
                    { 
                        if (M.goalHeight[otherPlayer] > 1.7f) { jump = true; }
                        M.shot[player] = true; 
                    }
                    
                }
                else
                {
                    // backward
                    inputY = -1f;
                    if (distanceZ < 90 && distanceX < M.goalWidth[otherPlayer] && Random.Range(0, 10) < 7) { jump = true; }
                }

                // move to goal
                if (Vector3.Dot(-transform.right, goal.position - transform.position) > 0)
                {
                    // turn right
                    inputX = -1;
                }
                else if (Vector3.Dot(-transform.right, goal.position - transform.position) < 0)
                {
                    // turn left
                    inputX = 1;
                }
            }
            // reaction time
            decisiontime = Random.Range(levelMod, 0.1f + levelMod*2);
            
        }
        decisiontime -= Time.deltaTime;
    }
}
