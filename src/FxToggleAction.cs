using UnityEngine;




//The action to perform on target
public enum FxToggleAction
{
    /// <summary>
    /// Whether the target is switched on or off.
    /// </summary>
    Enable,
    Disable
}
