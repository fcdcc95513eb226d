/*
 * Each physics step hands this rigidbody to the GravityAttractor on the object tagged Planet, with
 * Unity's own gravity off and rotation frozen.
 */
using UnityEngine;

[RequireComponent (typeof (Rigidbody))]
public class GravityBody : MonoBehaviour
{
    GravityAttractor planet;
    private Rigidbody rb;
    [SerializeField] private float gravityMod = 1;
    [SerializeField] private bool rotation = true;
    [SerializeField] private bool isGravitating = false;

    void Awake()
    {
        planet = GameObject.FindGameObjectWithTag("Planet").GetComponent<GravityAttractor>();
        rb = GetComponent<Rigidbody>();

        rb.useGravity = false;
        rb.constraints = RigidbodyConstraints.FreezeRotation;
        
    }

    void FixedUpdate()
    {
        planet.Attract(rb, gravityMod, rotation, isGravitating);
    }
}
