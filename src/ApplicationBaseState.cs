/*
 * Base for the application's states: it holds the shared ApplicationLogic and the current screen,
 * and sends each Update to UpdateTransition or UpdateState depending on the transition flag. A
 * state queued with GotoState is returned by the next TransitionState call and then cleared.
 */
using UnityEngine;

public class ApplicationBaseState : AbstractState, IState {

    public const string SCENE_EMPTY = "EmptyScene";
    public const string SCENE_GUI = "GUIScene";

    protected ApplicationLogic _logic;
    private GUIScreenBase _screen;
    protected bool _isInTransition;
    private IState _gotoState;

    public ApplicationBaseState (ApplicationLogic pLogic){
        _logic = pLogic;
    }

    public T GetScreen<T>() where T : Component{
        // Returns null when no screen is set or when the stored screen is not a T.
        return _screen as T;
    }

    public T SetScreen<T>(GUIScreenBase pScreen) where T : Component {
        _screen = pScreen;
        return _screen as T;
    }

    public override void EnterState(){
        base.EnterState ();
    }

    public override void ExitState(){
        base.ExitState ();
        // After this runs, _logic is null, so subclasses must not use it once base.ExitState has
        // returned.
        _logic = null;
    }

    public override void Update(){
        if (_isInTransition) {
            UpdateTransition ();
        } else {
            UpdateState ();
        }
    }

    protected virtual void UpdateState(){
    }

    protected virtual void UpdateTransition(){
    }

    public override void OnGUI(){
    }

    public virtual void TransitionBegin(){
        _isInTransition = true;
    }
    
    public virtual void TransitionEnd(){
        _isInTransition = false;
    }
    
    protected void GotoState (IState pState){
        _gotoState = pState;
    }

    /// <summary>
    /// Read-and-clear: a second call without another GotoState returns null.
    /// </summary>
    public override IState TransitionState(){
        var state = _gotoState;
        _gotoState = null;
        return state;
    }
}
