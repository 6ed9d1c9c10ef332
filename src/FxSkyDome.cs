/*
 * Keeps the dome unrotated and five units below the target after movement each frame.
 */
using UnityEngine;

public class FxSkyDome : MonoBehaviour
{
    [SerializeField]
    private Transform target;

    void Start()
    {
        renderer.enabled = true;
    }
    
    void LateUpdate()
    {
        transform.rotation = Quaternion.identity;
        transform.position = target.position + Vector3.down * 5;
    }
}
