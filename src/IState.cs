using UnityEngine;




/// <summary>
/// Interface used to describe a state object.
/// </summary>
public interface IState
{
    /// <summary>
    /// Is executed right after the state has been injected into StateEngine.
    /// </summary>
    void EnterState();

    /// <summary>
    /// Is executed on the update cycle of MonoBehavior.
    /// </summary>
    void Update();

    /// <summary>
    /// Is executed when a OnGUI is executed.
    /// </summary>
    void OnGUI();

    /// <summary>
    /// Is executed when a new state is injected into StateEngine right before the next EnterState() is executed.
    /// </summary>
    void ExitState();

    /// <summary>
    /// Is executed instead of the EnterState() function when transitioning to a previous state instead of a new state. In this instance where the previous state of the state that is activated is currently this state.
    /// </summary>
    void ResumeState();

    /// <summary>
    /// Is executed whenever the MonoBehavior is paused.
    /// </summary>
    /// <param name="pPause">If set to <c>true</c> pause.</param>
    void OnApplicationPause(bool pPause);

    /// <summary>
    /// Called after ExitState() and determines if, and to what, the state should be changed.
    /// </summary>
    IState TransitionState();

}
