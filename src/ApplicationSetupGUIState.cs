/*
 * Loads the GUI scene additively when no UIRoot exists, then checks every frame until one appears.
 * At that point it registers the screens with the logic, disables them all, hides the loading view
 * and hands over to ApplicationBootState.
 */
using UnityEngine;

public class ApplicationSetupGUIState : ApplicationBaseState {
    private bool _isGUIReady;

    public ApplicationSetupGUIState( ApplicationLogic pLogic ) : base( pLogic ) { }

    public override void EnterState() {
        _logic.backButtonAction = null;
        // The check prevents loading a second copy of the GUI scene when one is already present.
        if ( (UIRoot)Object.FindObjectOfType( typeof( UIRoot ) ) == null ) {
            Application.LoadLevelAdditive( SCENE_GUI );
        }
    }

    public override void Update() {
        UIRoot guiroot  = (UIRoot)Object.FindObjectOfType( typeof(UIRoot) );
        // The ready flag makes setup run once, even though Update keeps being called until
        // TransitionState moves on.
        if ( guiroot != null && _isGUIReady == false ) {
            _logic.SetupUI( guiroot );
            foreach (GUIScreenBase screen in _logic.screens) {
                screen.DisableScreen();
            }
            _logic.HideLoadingLevel();
            _logic.ChangeBackground(1);
            _isGUIReady   = true;
        }
    }

    public override IState TransitionState() {
        if ( _isGUIReady == true )
            return new ApplicationBootState( _logic );
        else
            return null;
    }
}
