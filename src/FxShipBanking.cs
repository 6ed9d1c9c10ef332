/*
 * Banks the object around local z according to how fast its forward direction turns about world
 * up.
 */
using UnityEngine;

public class FxShipBanking : MonoBehaviour
{
    private Vector3 prevForward;
    private float zAngle;

    public static float SignedAngle(Vector3 v1, Vector3 v2, Vector3 n)
    {
        // Signed degrees from v1 to v2 about n; forward to right about up gives 90.
        return Mathf.Atan2(Vector3.Dot(n, Vector3.Cross(v1, v2)), Vector3.Dot(v1, v2)) * Mathf.Rad2Deg;
    }

    private void Start()
    {
        prevForward = transform.forward;
    }

    private void FixedUpdate()
    {
        Vector3 forward = transform.forward;
        zAngle = zAngle * 0.95f + -SignedAngle(prevForward, forward, Vector3.up) * 0.75f * 0.05f;
        transform.localRotation = Quaternion.Euler(0, 0, zAngle * Mathf.Rad2Deg);
        prevForward = forward;
    }
}
