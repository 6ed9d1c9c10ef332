/*
 * Unity component that passes its per-frame Update and OnGUI calls on to a StateMachine, once a
 * subclass assigns one.
 */
using UnityEngine;

public class AbstractStateMachineHolder : MonoBehaviour {
	protected StateMachine statemachine;
	
	public AbstractStateMachineHolder()
	{
	}
	
	//virtual
	public virtual void Update(){
		if (statemachine != null)
			statemachine.Update ();
	}
	
	//virtual
	public virtual void OnGUI(){
		if (statemachine != null)
			statemachine.OnGUI ();
	}
}
