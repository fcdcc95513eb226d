/*
 * Plays this player's drive sound while either movement axis is non-zero, stops it when both are
 * zero, and scales its pitch with the rigidbody's speed.
 */
using UnityEngine;

public class AudioRoto : MonoBehaviour {
    private Rigidbody rigidbody = null;

    [SerializeField] private AudioSource srcDrive = null;
    [SerializeField] private int player;

    void Start()
    {
        rigidbody = GetComponent<Rigidbody>();
    }

    void Update () {

        var inputX = Input.GetAxisRaw(M.h[player]);
        var inputY = Input.GetAxisRaw(M.v[player]);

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
        if (rigidbody.velocity.magnitude > 0.05f)
        {
            // Speed 5 gives pitch 0.5 and speeds of 10 or more give 1; at speeds of 0.05 or below
            // the previous pitch stays.
            srcDrive.pitch = Mathf.Clamp(rigidbody.velocity.magnitude * 0.1f, 0.1f, 1f);
        }

    }
}
