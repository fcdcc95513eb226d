/*
 * Applies per-body gravity relative to the Middle point and keeps bodies oriented to it. Attract
 * either pulls a body toward Middle, scaled by gravity and gravityMod, or, for hovering bodies,
 * pushes with the cube of the error between a downward ray's distance and the floating height. It
 * can also turn the body a small step toward the up direction pointing away from Middle.
 */
using UnityEngine;

public class GravityAttractor : MonoBehaviour
{
    private float floatingHeight = 2.5f;
    public float gravity = -9.8f;
    private float hMod;

    public Transform middle;
    public LayerMask groundedMask;


    void Awake()
    {
        middle = GameObject.Find("Middle").transform;
    }

    public void Attract (Rigidbody body, float gravityMod, bool rotation, bool isGravitating)
    {
        var gravityUp = (body.position - middle.position).normalized;
        RaycastHit rayHit;
        
        if(isGravitating)
        { 
            if (Physics.Raycast(new Ray(body.transform.position, -gravityUp), out rayHit, 20f, groundedMask))
            {
                Debug.Log("Ball height: " + rayHit.distance.ToString("F1"));
                if(M.lastHold != 0)
                {
                    if(M.lastHold == M.flag[0])
                    {
                        hMod = M.heightOfJump[0] - 1.2f;
                    } else if (M.lastHold == M.flag[1])
                    {
                        hMod = M.heightOfJump[1] - 1.2f;
                    }
                }
                else
                {
                    hMod = 0f;
                }

                // At ray distance 4.5 with hMod 0, the error of 2 gives a force of 8 toward
                // Middle; at 1.5 it gives a force of 1 away.
                body.AddForce(-gravityUp * Mathf.Pow((rayHit.distance - floatingHeight - hMod), 3));
            }
        } else 
        { 
            body.AddForce(gravityUp * gravity * gravityMod);
        }
        

        if (rotation) { 
            var localUp = body.transform.up;
            body.rotation = Quaternion.FromToRotation(Vector3.Lerp(gravityUp, localUp, 0.05f), gravityUp) * body.rotation;	
        }
    }
}
