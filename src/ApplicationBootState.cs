/*
 * Picks the state that follows boot from whether the logic's UI and level name are set.
 */
using UnityEngine;

public class ApplicationBootState : ApplicationBaseState
{
	public ApplicationBootState( ApplicationLogic pLogic ) : base(pLogic)
	{}

	public override IState TransitionState()
	{
		// The UI check comes first, so a missing UI always leads to localization setup, whatever
		// the level name is.
		if( _logic.ui == null )
			return new ApplicationSetupLocalizationState(_logic);
		else if(_logic.levelName == null)
			return new ApplicationMainMenuState(_logic);
		else
			return new GameBootState(_logic);
	}
}
