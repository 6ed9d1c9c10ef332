using UnityEngine;

/// <summary>
/// The camera of the ship select menu's 3D view. SelectShipScreen keeps a field of this type but never calls it;
/// the camera shows what its scene places in front of it.
/// </summary>
public class Ship3DCamera : MonoBehaviour
{
}
