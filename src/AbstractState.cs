/*
 * Implements IState with empty virtual hooks, so subclasses override only the ones they need.
 */
using UnityEngine ;

public class AbstractState : IState
{
	public AbstractState ()
	{
	}

#region IState implementation

	public virtual void ResumeState ()
	{}
	
	public virtual void EnterState ()
	{}
	
	public virtual void Update ()
	{}
	
	public virtual void OnGUI ()
	{}
	
	public virtual void ExitState ()
	{}
	
	/// <summary>
	/// Returning null tells StateMachine.Update to stay in the current state.
	/// </summary>
	public virtual IState TransitionState ()
	{ return null ; }

	public virtual void OnApplicationPause (bool pPause)
	{ }

#endregion
}
