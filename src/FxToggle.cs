/*
 * When any collider enters this object's trigger, shows or hides the target's renderer according
 * to the serialized action; any other action value leaves the renderer unchanged.
 */
using UnityEngine;


public class FxToggle : MonoBehaviour
{
#pragma warning disable 649
    [SerializeField] Transform target;
    [SerializeField] FxToggleAction action;


    void OnTriggerEnter(Collider other)
    {

        switch (action)
        {
            case FxToggleAction.Enable:
                target.renderer.enabled = true;
                break;
            case FxToggleAction.Disable:
                target.renderer.enabled = false;
                break;
        }
    }
}
