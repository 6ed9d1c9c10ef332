using UnityEngine;

public class FxSmoothFollow : MonoBehaviour
{
    // The target we are following
    public Transform target;
    public bool DisconnectParent = true;
    // The distance in the x-z plane to the target
    public float distance = 3.0f;
    // the height we want the camera to be above the target
    public float height = 3.0f;
    // How much we damp the position
    public float damping = 5.0f;
    public bool smoothRotation = true;
    public bool followBehind = true;
    public float rotationDamping = 10.0f;
	public Vector3 lookatOffset = new Vector3(0, 0, 0);
	
	void Start()
	{
	    // With no parent, the parent's motion cannot move the camera; only the damped follow below
	    // does.
	    if (DisconnectParent) transform.parent = null; 
	}
	
    void LateUpdate()
    {
        // Calculate the wanted position
        Vector3 wantedPosition;
        // A point in the target's local space, behind or in front by distance and raised by
        // height, so it turns with the target.
        if (followBehind) wantedPosition = target.TransformPoint(0, height, -distance);
        else wantedPosition = target.TransformPoint(0, height, distance);
		
        // Damp the position
        transform.position = Vector3.Lerp(transform.position, wantedPosition, Time.deltaTime * damping);

        if (smoothRotation)
        {
            // Uses target.up, so the camera rolls with the target.
            Quaternion wantedRotation = Quaternion.LookRotation(target.position - transform.position, target.up);
            transform.rotation = Quaternion.Slerp(transform.rotation, wantedRotation, Time.deltaTime * rotationDamping);
        }
        else transform.LookAt(target);
    }
}
