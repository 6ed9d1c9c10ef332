/*
 * While use is set, turns the first rotation interpolation of the attached GpuParticles each frame
 * by the signed yaw between this object's backward direction and the direction to a follower
 * object found by tag.
 */
using UnityEngine;

public class FxTrail : MonoBehaviour {

    Transform target;
    [SerializeField] bool use = false;
    [SerializeField] float speed = 10f;
    [SerializeField] Vector3 t = Vector3.zero;

    public static float SignedAngle(Vector3 v1, Vector3 v2, Vector3 n)
    {
        // Atan2 of the cross product projected on n over the dot product gives the angle from v1
        // to v2 in the range -180 to 180 degrees; for example, forward to right about up gives
        // atan2(1, 0) = 90.
        return Mathf.Atan2(Vector3.Dot(n, Vector3.Cross(v1, v2)), Vector3.Dot(v1, v2)) * Mathf.Rad2Deg;
    }

    public void SetSpeed(float value)
    {
        speed = value;
    }

    // Use this for initialization
    void Start () {
        // The follower is looked up once, so one tagged later is not picked up.
        target = GameObject.FindGameObjectWithTag("ShipParticleTrailFollower").transform;
    }

    // Update is called once per frame
    void Update () {

        if (!use) return;

        float angle = SignedAngle(-transform.forward, (target.position - transform.position).normalized, Vector3.up);

        GpuParticles gpu = GetComponent<GpuParticles>();

        // The particle rotation takes degrees.
        gpu.rotationInterpolations[0].rotateTo.y = angle;

    }
}
