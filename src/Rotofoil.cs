/*
 * Turns a physics-driven player piece about its vertical axis toward either the ball or its
 * starting heading, and keeps it inside the arena. Each Update handles a pending restart from the
 * static M, flattens the current rotation into rotHelper, picks a target vector and writes
 * per-player dot products to M's arrays. While no turn runs and the piece is grounded,
 * SetRotationDirection picks a turn sign and snapshots the heading. Rotate then turns until the
 * heading is more than 90 degrees from that snapshot, and StayInBounds runs last.
 */
using UnityEngine;

public class Rotofoil : MonoBehaviour {

    Transform ball;
    [SerializeField] Transform rotHelper;
    Rigidbody rb;
    Vector3 dir;
    Vector3 goalDir;
    Vector3 startPos;
    [SerializeField] AudioSource src;
    [SerializeField] AudioClip turn;
    [SerializeField] int player;
    [SerializeField] float rotFactor = 7f;
    /// <summary>
    /// 0 means no turn is running; -1 or 1 is the yaw sign Rotate applies, and it drops back to 0
    /// when the turn ends.
    /// </summary>
    int rotDir;
    /// <summary>
    /// Last position found inside the arena, restored whenever the piece crosses a wall.
    /// </summary>
    Vector3 bounds;
    Vector3 boundsRecoil;

    void Awake() {
        ball = GameObject.Find("Ball").transform;
        rb = GetComponent<Rigidbody>();
        goalDir = transform.forward;
        startPos = transform.position;
    }
	
	void Update () {

        // The shared counter drops by one per Update call on any instance, so a value of 2 resets
        // two pieces, or one piece twice.
        if(M.restart > 0){
            M.restart --;
            rb.velocity = Vector3.zero;
            transform.position = startPos;
        }

        rotHelper.rotation = transform.rotation;
        // Only yaw is kept, so rotHelper's forward and right stay horizontal however physics tilts
        // the body.
        rotHelper.rotation = Quaternion.Euler(0f, rotHelper.rotation.eulerAngles.y, 0f);

        //track either ball or goal
        if(M.holdsBall[player] != M.flag[player]){
            M.WTarget[player] = (ball.position - transform.position).normalized;
        } else {
            M.WTarget[player] = goalDir;
        }

        //calcualte relations
        M.dotVW[player] = Vector3.Dot(rotHelper.forward, M.WTarget[player]);
        // Positive dotNW means the target lies on the left of the heading.
        M.dotNW[player] = Vector3.Dot(-rotHelper.right, M.WTarget[player]);

        //determine and execute rotation
        if(rotDir == 0){
            if(M.grounded[player]){
                dir = SetRotationDirection(M.dotVW[player], M.dotNW[player]);
            }
        } else {
            rotDir = Rotate(dir, rotDir);
        }

        StayInBounds();
	}

    Vector3 SetRotationDirection(float dotVW, float dotNW){

        //rotational direction determination
        //it's ugly but it works
        if(dotVW < 1 / Mathf.Sqrt(2f) && dotVW > -1 / Mathf.Sqrt(2f)){
            if(dotNW > 0){
                rotDir = -1;
                if(M.sound){
                    src.clip = turn;
                    src.Play();
                }
            } else if (dotNW < 0){
                rotDir = 1;
                if(M.sound){
                    src.clip = turn;
                    src.Play();
                }
            }
        } else if (dotVW < -1 / Mathf.Sqrt(2f)){
            if(dotNW >0){
                rotDir = -1;
                if(M.sound){
                    src.clip = turn;
                    src.Play();
                }
            } else if(dotNW < 0){
                rotDir = 1;
                if(M.sound){
                    src.clip = turn;
                    src.Play();
                }
            }
        }
        // The heading is snapshotted even when no turn was chosen.
        return dir = rotHelper.forward;
    }

    /// <summary>
    /// Each frame turns by (90 minus the angle from the snapshot), clamped to 1..90, times
    /// rotFactor and deltaTime, so the turn starts fast (90 × 7 = 630°/s) and slows to 7°/s until
    /// it passes 90°.
    /// </summary>
    int Rotate(Vector3 dir, int rotDir){

        //allowing a rotation of over 180 degrees
        //doesn't make any sense

        if(Vector3.Angle(rotHelper.forward, dir) <= 90){
            //rotate
            transform.Rotate(0f, rotDir * Mathf.Clamp(90f - Vector3.Angle(rotHelper.forward, dir), 1f, 90f) * rotFactor * Time.deltaTime, 0f);
        } else {
            //stop rotation
            rotDir = 0;
        }
        return rotDir;
    }

    /// <summary>
    /// Only the first crossed wall, z before x, is handled per frame, and bounce 1 reverses that
    /// velocity component at full speed.
    /// </summary>
    void StayInBounds(){

        //they bounce off the wall now too!
        //hell to the yes

        float bounce = 1f;
        if(transform.position.z > M.arenaHh){
            transform.position = bounds;
            boundsRecoil.x = rb.velocity.x;
            boundsRecoil.y = rb.velocity.y;
            boundsRecoil.z = -rb.velocity.z * bounce;
            rb.velocity = boundsRecoil;
        } else if(transform.position.z <= -M.arenaHh){
            transform.position = bounds;
            boundsRecoil.x = rb.velocity.x;
            boundsRecoil.y = rb.velocity.y;
            boundsRecoil.z = -rb.velocity.z * bounce;
            rb.velocity = boundsRecoil;
        } else if(transform.position.x > M.arenaWh){
            transform.position = bounds;
            boundsRecoil.x = -rb.velocity.x * bounce;
            boundsRecoil.y = rb.velocity.y;
            boundsRecoil.z = rb.velocity.z;
            rb.velocity = boundsRecoil;
        } else if(transform.position.x <= -M.arenaWh){
            transform.position = bounds;
            boundsRecoil.x = -rb.velocity.x * bounce;
            boundsRecoil.y = rb.velocity.y;
            boundsRecoil.z = rb.velocity.z;
            rb.velocity = boundsRecoil;
        } else {
            bounds = transform.position;
        }
    }
}
