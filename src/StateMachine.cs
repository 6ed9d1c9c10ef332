/*
 * Keeps one current state, runs its Update and OnGUI on each call, and switches states whenever
 * TransitionState returns a non-null state.
 */
using UnityEngine ;

public class StateMachine {
	public IState currentState;
	public IState prevState;
	
	public StateMachine ()
	{
	}
	
	public void ChangeState (IState pState)
	{
		prevState = currentState;
		currentState = pState;
		
		// The old state exits before the new one enters, and prevState stays readable afterwards.
		if (prevState != null)
			prevState.ExitState ();
		
		if (currentState != null)
			currentState.EnterState ();
	}
	
	public void Update ()
	{
		if (currentState != null)
		{
			
			currentState.Update ();
			// The transition check comes after Update, so a switch takes effect within the same
			// call.
			IState instate = currentState.TransitionState ();
			if (instate != null)
				ChangeState (instate);
		}
	}
	
	public void OnGUI ()
	{
		if (currentState != null)
		{
			currentState.OnGUI ();
		}
	}
}
