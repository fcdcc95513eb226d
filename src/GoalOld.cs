/*
 * Rocks the goal around Middle in the same way as Goal. It detects a goal from the ball passing it
 * within the mesh renderer's world width, centred on the goal's x, instead of child markers. A
 * goal sets M.restart to 5, adjusts the score by the last holder and clears lastHold; the goal
 * size is never changed.
 */
using UnityEngine;

public class GoalOld : MonoBehaviour
{
    private float direction = 1;
    private float angle = 5f;

    private Transform middle;
    private Transform ball;

    private MeshRenderer meshRenderer;

    private int flag;

    void Start()
    {
        middle = GameObject.Find("Middle").transform;
        ball = GameObject.Find("Ball").transform;
        meshRenderer = GetComponent<MeshRenderer>();

        if (name.Equals("Goal+"))
        {
            direction = 1f;
            flag = 1;
        }
        else
        {
            direction = -1f;
            flag = -1;
        }
    }

    void Update()
    {
        if (direction < 0)
        {
            if (transform.rotation.eulerAngles.x < 180)
            {
                if (transform.rotation.eulerAngles.x > angle)
                {
                    direction = 1f;
                }
            }
        }
        if (direction > 0)
        {
            if (transform.rotation.eulerAngles.x > 180)
            {
                if (transform.rotation.eulerAngles.x < (360 - angle))
                {
                    direction = -1f;
                }
            }
        }


        // With a bounds width of 10 and the goal at x 0, the ball must be between x -5 and 5. &&
        // binds tighter than ||, so each side's test stays grouped.
        if(flag == -1 && ball.position.z > transform.position.z && (ball.position.x > transform.position.x - meshRenderer.bounds.size.x * 0.5f
            && ball.position.x < transform.position.x + meshRenderer.bounds.size.x * 0.5f) || 
            flag == 1 && ball.position.z < transform.position.z && (ball.position.x > transform.position.x - meshRenderer.bounds.size.x* 0.5f
            && ball.position.x < transform.position.x + meshRenderer.bounds.size.x * 0.5f))
        {
            Debug.Log("Goal!");
            M.restart = 5;
            if (name.Equals("Goal+") && M.lastHold == M.flag[1])
            {
                M.score -= 1;
            }
            else if (name.Equals("Goal-") && M.lastHold == M.flag[0])
            {
                M.score += 1;
            }
            M.lastHold = 0;
        }
    }

    /// <summary>
    /// Turns half a degree per second around the Middle position along z, with the sign taken from
    /// direction.
    /// </summary>
    void FixedUpdate()
    {
        transform.RotateAround(middle.position, Vector3.forward * direction, 0.5f * Time.fixedDeltaTime);
    }
}
