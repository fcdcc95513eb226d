/*
 * Keeps the ball inside the arena rectangle while nobody holds it, and puts it back at its start
 * during restarts. While the ball is inside, each frame stores its position in bounds. Once it
 * passes a wall by more than the 2-unit tolerance, it is moved back to that last inside position
 * and the velocity component across that wall is reversed. While M.restart is above zero, each
 * frame counts it down by one, stops the ball and moves it to the position it had at Start.
 */
using UnityEngine;

public class Ball : MonoBehaviour
{
    private Rigidbody rb;
    private Transform orb;
    private Vector3 startPos;
    private Vector3 bounds;
    private Vector3 boundsRecoil;


    void Start()
    {
        rb = GetComponent<Rigidbody>();
        orb = GameObject.Find("Plasmorb").transform;
        startPos = transform.position;
    }

    void Update()
    {
        if (M.holdsBall[0] == 0 && M.holdsBall[1] == 0)
        {
            float damping = 1f;
            float borderTolerance = 2f;

            // Only one wall is handled per frame, and with damping 1 the reflected speed equals
            // the incoming speed: a z velocity of 8 becomes -8.
            if (transform.position.z > M.arenaHh + borderTolerance)
            {
                transform.position = bounds;
                boundsRecoil.x = rb.velocity.x;
                boundsRecoil.y = rb.velocity.y;
                boundsRecoil.z = -rb.velocity.z * damping;
                rb.velocity = boundsRecoil;
            }
            else if (transform.position.z < -M.arenaHh - borderTolerance)
            {
                transform.position = bounds;
                boundsRecoil.x = rb.velocity.x;
                boundsRecoil.y = rb.velocity.y;
                boundsRecoil.z = -rb.velocity.z * damping;
                rb.velocity = boundsRecoil;
            }
            else if (transform.position.x > M.arenaWh + borderTolerance)
            {
                transform.position = bounds;
                boundsRecoil.x = -rb.velocity.x * damping;
                boundsRecoil.y = rb.velocity.y;
                boundsRecoil.z = rb.velocity.z;
                rb.velocity = boundsRecoil;
            }
            else if (transform.position.x < -M.arenaWh - borderTolerance)
            {
                transform.position = bounds;
                boundsRecoil.x = -rb.velocity.x * damping;
                boundsRecoil.y = rb.velocity.y;
                boundsRecoil.z = rb.velocity.z;
                rb.velocity = boundsRecoil;
            }
            else
            {
                bounds = transform.position;
            }
        }
        if (M.restart > 0)
        {
            M.restart--;
            rb.velocity = Vector3.zero;
            transform.position = startPos;
        }
    }
}
