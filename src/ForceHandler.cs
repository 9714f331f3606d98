using UnityEngine;

public class ForceHandler : MonoBehaviour
{
    public float maxForce = 25;

    // true when survived; a wall has no body and counts as mass 1
    public bool TestForce(Rigidbody other, Vector3 relativeVelocity) =>
        (other ? other.mass : 1) * relativeVelocity.magnitude < maxForce;
}
