/*
 * Rocks a goal around the Middle object and detects the ball passing it between its w and e
 * children. On a goal it updates the score, the restart count and the goal size in M. A goal named
 * Goal+ uses flag 1 and the player 0 size entries; any other name uses flag -1 and player 1.
 */
using UnityEngine;

public class Goal : MonoBehaviour
{
    private float direction = 1;
    private float angle = 5f;

    private Transform middle;
    private Transform e, w, s, sp;
    private Transform ball;

    private int flag;
    private int player;

    void Start()
    {
        middle = GameObject.Find("Middle").transform;
        ball = GameObject.Find("Ball").transform;

        e = transform.Find("E");
        w = transform.Find("W");
        s = transform.Find("S");
        sp = transform.Find("Sp");

        if (name.Equals("Goal+"))
        {
            direction = 1f;
            flag = 1;
            player = 0;
        }
        else
        {
            direction = -1f;
            flag = -1;
            player = 1;
        }

        SetGoalWidthHeight(M.goalWidth[player], M.goalHeight[player]);
    }

    void Update()
    {
        // Reverses direction outside a ±5 degree band of x rotation: angles from 5 to 180 set it
        // to 1, and angles from 180 to 355 set it to -1.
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

        if (flag == -1 && ball.position.z > transform.position.z && ball.position.x < w.position.x && ball.position.x > e.position.x ||
            flag == 1 && ball.position.z < transform.position.z && ball.position.x < w.position.x && ball.position.x > e.position.x)
        {
            Debug.Log("Goal!");
            M.restart = 5;
            // Goal+ takes a point off only if player 1 held the ball last, and Goal- adds one only
            // if player 0 held it last.
            if (name.Equals("Goal+") && M.lastHold == M.flag[1])
            {
                M.score -= 1;
            }
            else if (name.Equals("Goal-") && M.lastHold == M.flag[0])
            {
                M.score += 1;
            }
            M.lastHold = 0;

            // Each goal narrows the half width by 0.5 down to 2 and raises the height by 0.25 up
            // to 3, so 6.5 becomes 6 after one goal.
            if (M.goalWidth[player] > 2) { M.goalWidth[player] -= 0.5f; }
            if (M.goalHeight[player] < 3) { M.goalHeight[player] += 0.25f; }

            SetGoalWidthHeight(M.goalWidth[player], M.goalHeight[player]);
        }
    }

    void FixedUpdate()
    {
        transform.RotateAround(middle.position, Vector3.forward * direction, 0.5f * Time.fixedDeltaTime);
    }


    /// <summary>
    /// w and e sit at plus and minus the half width in local z, and s spans the full width plus
    /// 0.5: 13.5 for a half width of 6.5.
    /// </summary>
    private void SetGoalWidthHeight (float goalwidthHalve, float height)
    {
        w.localPosition = new Vector3(w.localPosition.x, -1.5f + height, goalwidthHalve);
        e.localPosition = new Vector3(e.localPosition.x, -1.5f + height, -goalwidthHalve);
        s.localPosition = new Vector3(s.localPosition.x, -2.5f + height, s.localPosition.z);
        s.localScale = new Vector3(goalwidthHalve * 2 + 0.5f, s.localScale.y, s.localScale.z);

        sp.localPosition = new Vector3(sp.localPosition.x, -5.17f + height, sp.localPosition.z);
    }
}
