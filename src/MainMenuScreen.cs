/*
 * Shows a main menu that forwards Play and Buy button presses to the OnClickPlay and OnClickBuy
 * delegates and animates a progress bar. Button input is wired only between EnableInput and
 * DisableInput, which register and remove the same OnClickButton handler for both buttons. That
 * handler tells the buttons apart by the clicked GameObject's name.
 */
using System;
using UnityEngine;


public class MainMenuScreen : GUIScreenBase
{

    //--------------------------------------
    // CONSTANTS
    //--------------------------------------
	private const string BUTTON_PLAY 	= "Button-Play";
	private const string BUTTON_BUY 	= "Button-Buy";
	
	//--------------------------------------
    // PUBLIC PROPERTIES / VARIABLES
    //--------------------------------------
	public System.Action OnClickPlay = null;
	public System.Action OnClickBuy = null;
	
	public void SetProgress( float pPercent )
	{
		// The bar is looked up by name on each call rather than cached, then its slider is
		// animated to pPercent.
		SearchElement<ExclusiveMixProgressBar>( "ExclusiveMixProgressBar" ).AnimateSliderValue( pPercent );
	}
	
	public override void Build()
	{
	}
	
	protected override void ShowStart()
	{
		if( sequenceBegin != null )
		{
			sequenceBegin.Play( ShowComplete );
		}
		else
		{
			ShowComplete();
		}
	}
	
	protected override void HideStart()
	{
		if( sequenceEnd != null )
		{
			sequenceEnd.Play( HideComplete );
		}
		else
		{
			HideComplete();
		}
	}
	
	public override void EnableInput()
	{
		base.EnableInput();
		// Both buttons share one handler, so the scene objects must be named exactly as the
		// constants for the switch below to match them.
		AddInteractionElementListener( BUTTON_PLAY, OnClickButton );
		AddInteractionElementListener( BUTTON_BUY, OnClickButton );
	}
	
	public override void DisableInput()
	{
		base.DisableInput();
		RemoveInteractionElementListener( BUTTON_PLAY, OnClickButton );
		RemoveInteractionElementListener( BUTTON_BUY, OnClickButton );
	}
	
	private void OnClickButton( GameObject pTarget )
	{
		// A name matching neither constant falls through the switch and nothing is raised.
		switch( pTarget.name )
		{
		case BUTTON_PLAY:
			OnClickPlay();
			break;
		case BUTTON_BUY:
			OnClickBuy();
			break;
		}
	}
}
