/*
 * Main menu state: on entry it resets time scaling, starts menu audio if there is any, creates a
 * player session and shows the "MAIN MENU" screen. Input and button handlers are only wired in the
 * screen's show-complete callback, which also ends the transition. A Play click sets a flag that
 * makes TransitionState return the level-select state.
 */
using UnityEngine;

public class ApplicationMainMenuState : ApplicationBaseState {

    private bool _transitionToNext;

    public ApplicationMainMenuState (ApplicationLogic pLogic) :base(pLogic){}

    private MainMenuScreen 
        screen{
            get{ return GetScreen<MainMenuScreen>(); }
            set{ SetScreen<MainMenuScreen>(value); }
        }

    public override void EnterState(){
        // Keeps Update routed to UpdateTransition until OnShowComplete calls TransitionEnd.
        TransitionBegin ();


        Hello.TimeScaleChannels.Reset();

        if(_logic.menuAudio != null){
            _logic.menuAudio.EnableAudioListener();
            _logic.menuAudio.StartMusic();
        }

        _logic.playerInfo.CreateSession();

        screen = _logic.GetScreenByName ("MAIN MENU") as MainMenuScreen;
        screen.OnShowComplete = delegate(GUIScreenBase pScreen) {
            screen.EnableInput();
            screen.SetProgress(_logic.playerInfo.exclusiveMixProgress);
            screen.OnClickPlay += OnClickPlay;
            screen.OnClickBuy += OnClickBuy;
            _logic.ShowCurrencyBar();
            _logic.ChangeBackground(1);
            TransitionEnd ();
        };

        // While this state is active, the back button quits the application.
        _logic.backButtonAction = delegate {
            Application.Quit();
        };

        _logic.ChangeScreen (screen.name);
    }

    /// <summary>
    /// Does not call base.ExitState, so _logic is not cleared here; the transition ends only when
    /// the screen's hide completes.
    /// </summary>
    public override void ExitState(){
        TransitionBegin ();
        screen.OnClickPlay -= OnClickPlay;
        screen.OnClickBuy -= OnClickBuy;

        screen.OnHideComplete = delegate(GUIScreenBase pScreen) {
            TransitionEnd();
        };
    }

    public override IState TransitionState(){
        // The flag is never reset, so every call after Play returns a fresh
        // ApplicationSelectLevelState.
        if (_transitionToNext){
            return new ApplicationSelectLevelState(_logic);
        } 
        return base.TransitionState ();
    }

    private void OnClickPlay(){
        _transitionToNext = true;
    }

    private void OnClickBuy(){
        GoogleAnalytics.ClickITunes("Main");
       
    }
}
