/*
 * Pulls the ball toward an anchor in front of this player, turns a steady pull into possession in
 * M, and launches the ball on a shot request. Each physics step with the ball within 3 units of
 * the anchor does one of three things: a shot pushes the ball away and the player back, an active
 * push field drags the ball with the player, and otherwise the ball is pulled in. Out of range,
 * the player's hold and range timer are cleared. The shot request is cleared every step, whether
 * or not it was used.
 */
using UnityEngine;

public class EnergyField : MonoBehaviour
{
    [SerializeField] private AudioSource src = null;
    [SerializeField] private AudioClip fire = null;
    private Rigidbody ball;
    private float forceAnchor = 3f;
    private Rigidbody rb;

    [SerializeField] private float attractMod = 5f;
    [SerializeField] private float pushForce = 55000f;
    [SerializeField] private float holdingForce = 1f;
    [SerializeField] private int player;

    void Start()
    {
        ball = GameObject.Find("Ball").GetComponent<Rigidbody>();
        rb = GetComponent<Rigidbody>();
    }

    void FixedUpdate()
    {
        // The anchor is 3 units along forward and 1 unit along up from this player.
        Vector3 toAnchor = (transform.position + transform.forward * forceAnchor + transform.up) - ball.transform.position;
        if (Mathf.Abs(toAnchor.magnitude) < 3)
        {
            if (M.shot[player])
            {
                if (M.isBot[player])
                {
                    ball.AddForce(transform.forward * pushForce * Time.fixedDeltaTime);
                }
                else
                {
                    ball.AddForce((ball.position - transform.position).normalized * pushForce * Time.fixedDeltaTime);
                }
                rb.AddForce(-transform.forward * pushForce*10 * Time.fixedDeltaTime);
                M.shot[player] = false;
                M.holdsBall[player] = 0;
                M.ballInDistance[player] = 0f;
                // AddForce only acts in the physics step, so zeroing the velocity here makes the
                // push start from rest.
                ball.velocity = Vector3.zero;

                M.shotStartPos[player] = transform.position;
                if (M.sound)
                {
                    src.clip = fire;
                    src.Play();
                }
            }
            else if (M.pushField)
            {
                ball.AddForce(rb.velocity* 0.5f);
            }
            else
            {
                M.ballInDistance[player] += Time.deltaTime;
                // After more than 0.5 s in range the player holds the ball. If it already owns it,
                // the pull is doubled and a sideways force from the player's x velocity is added.
                if (M.ballInDistance[player] > 0.5)
                {
                    M.holdsBall[player] = M.flag[player];
                    if (M.lastHold == M.flag[player])
                    {
                        holdingForce = 2f;
                        if (player == 0)
                        {
                            ball.AddForce(-transform.right * rb.velocity.x * 2f);
                        }
                        else if (player == 1)
                        {
                            ball.AddForce(transform.right * rb.velocity.x * 2f);
                        }
                    } else
                    {
                        holdingForce = 1f;
                    }
                }
                ball.AddForce(toAnchor * attractMod * holdingForce * Time.fixedDeltaTime);
                if(ball.velocity.magnitude > 30)
                {
                    ball.velocity *= 0.8f;
                }
            }
        } 
        else
        {
            M.holdsBall[player] = 0;
            M.ballInDistance[player] = 0f;
        }
        M.shot[player] = false;
    }
}
