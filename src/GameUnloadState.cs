/*
 * Tears down a finished game before moving on: entry destroys the resource pool and switches to
 * the empty scene unless it is already loaded, and the first TransitionState call then returns the
 * state given to the constructor.
 */
using UnityEngine;

public class GameUnloadState : ApplicationBaseState
{
    ApplicationBaseState _nextState;
    bool _transitionToNextState;

    public GameUnloadState(ApplicationLogic pLogic, ApplicationBaseState pNextState)
        : base(pLogic)
    {
        _nextState = pNextState;
    }

    public override void EnterState()
    {
        ResourcePool.Destroy();

        D.Log("Unload State: " + _logic.loadedScene);

        if (_logic.loadedScene != SCENE_EMPTY)
        {
            _logic.LoadScene(SCENE_EMPTY, false);
        }

        _transitionToNextState = true;
        _logic.backButtonAction = null;
    }

    public override void ExitState()
    {
        _nextState = null;
    }

    public override IState TransitionState()
    {
        if (_transitionToNextState)
        {
			return _nextState;
        }
        return base.TransitionState();
    }
}
