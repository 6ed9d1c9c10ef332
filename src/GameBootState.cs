/*
 * Starts a game from the menus. It creates a placeholder session from the loaded scene if none
 * exists, hides the currency bar and asks the active screen to hide. Once that screen has hidden,
 * or at once if no screen was active, it moves to GameLoadState when the level's scene differs
 * from the loaded one, and otherwise straight to GameSetupState.
 */
using UnityEngine;

public class GameBootState : ApplicationBaseState {

	private bool _transitionToNextState;
    private GUIScreenBase _screen;

	public GameBootState( ApplicationLogic pLogic ) : base( pLogic ) { }

    public override void EnterState() {
        TransitionBegin();

        if ( _logic.playerInfo.currentSession == null ) {
            _logic.playerInfo.CreateFakeSession( Application.loadedLevelName );
        }

        _logic.HideCurrencyBar();
        _screen    = _logic.screenActive;
        if ( _screen != null ) {
            // The handler removes itself when it runs, so it fires only once per boot.
            _screen.OnHideComplete   += OnHidePreviousScreenComplete;
        } else {
            _transitionToNextState  = true;
        }

        // The handler is subscribed before this screen change starts the hide, so its completion
        // is caught.
        _logic.ChangeScreen( null );

        TransitionEnd();
    }

    public override void ExitState() {
        _screen    = null;
    }

    public override IState TransitionState() {
        if ( _transitionToNextState == true ) {
            if ( _logic.loadedScene != _logic.playerInfo.currentSession.level.scene )
                return new GameLoadState( _logic );
            else
                return new GameSetupState( _logic );
        }
        else
            return base.TransitionState();
    }

    void OnHidePreviousScreenComplete( GUIScreenBase pScreen ) {
        _logic.ShowLoadingLevel();
        _screen.OnHideComplete   -= OnHidePreviousScreenComplete;
        _transitionToNextState  = true;
    }
}
