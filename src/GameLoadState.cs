/*
 * Loading step before a run: on entry it starts loading either the explicitly named scene or the
 * current session's level scene, then waits until the logic reports loading has finished and hands
 * over to GameSetupState.
 */
using UnityEngine;

public class GameLoadState : ApplicationBaseState
{
    private bool _transitionToNextState;
    private bool _isLoadingStarted;

    public GameLoadState(ApplicationLogic pLogic) : base(pLogic)
    {

    }

    public override void EnterState()
    {
        TransitionBegin();

        if (_logic.levelName != null)
        {
            _logic.LoadScene(_logic.levelName, false);
        }
        else
        {
            _logic.LoadScene(_logic.playerInfo.currentSession.level.scene, false);
        }

        TransitionEnd();

        _isLoadingStarted = true;
        _logic.backButtonAction = null;
    }

    protected override void UpdateState()
    {
        if (!_isLoadingStarted) return;

        // Polled on each update; once isLoadingLevel turns false, the next TransitionState call
        // moves on.
        _transitionToNextState = !_logic.isLoadingLevel;
    }

    public override void ExitState()
    {

    }

    public override IState TransitionState()
    {
        if (_transitionToNextState)
        {
            return new GameSetupState(_logic);
        }

        return base.TransitionState();
    }
}
