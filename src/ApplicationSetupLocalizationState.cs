/*
 * Clears the back button action. The ready flag starts true and nothing changes it, so the first
 * transition check moves on to GUI setup.
 */
using UnityEngine;

public class ApplicationSetupLocalizationState : ApplicationBaseState {
    private bool _isLocalizationReady   = true;

    public ApplicationSetupLocalizationState( ApplicationLogic pLogic ) : base( pLogic ) { }

    public override void EnterState() {
        _logic.backButtonAction = null;
    }

    public override IState TransitionState() {
        if ( _isLocalizationReady == true )
            return new ApplicationSetupGUIState( _logic );
        else
            return null;
    }
}
