/*
 * Pause screen that fills its title when built and forwards Exit and Resume presses to the
 * matching delegates. EnableInput and DisableInput register and remove the same OnClickButton
 * handler on both buttons. The handler matches the clicked GameObject's name against the constants
 * to choose which delegate to call.
 */
using System;
using UnityEngine;


public class PauseScreen : GUIScreenBase
{
   
	
	//--------------------------------------
    // CONSTANTS
    //--------------------------------------
	private const string BUTTON_EXIT 	= "Button-Exit";
	private const string BUTTON_RESUME 	= "Button-Resume";
	private const string LABEL_TITLE	= "Label-Paused"; 
	
	//--------------------------------------
    // PUBLIC PROPERTIES / VARIABLES
    //--------------------------------------
	public System.Action OnClickExit = null;
	public System.Action OnClickResume = null;
	public System.Action OnClickBuy = null;
	
	public override void Build()
	{
		base.Build();
		// The title label gets the text GlobalizedString returns for the Pause-Title key, set
		// after base.Build has run.
		SearchElement<UILabel>( LABEL_TITLE ).text 	= GlobalizedString( "Pause-Title" );
	}
	
	protected override void ShowStart()
	{
		// With no sequenceBegin assigned, ShowComplete is called at once so the show still
		// finishes.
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
		// The same handler is passed here and in DisableInput so each registration has a matching
		// removal.
		AddInteractionElementListener( BUTTON_EXIT, OnClickButton );
		AddInteractionElementListener( BUTTON_RESUME, OnClickButton );
	}
	
	public override void DisableInput()
	{
		base.DisableInput();
		RemoveInteractionElementListener( BUTTON_EXIT, OnClickButton );
		RemoveInteractionElementListener( BUTTON_RESUME, OnClickButton );
	}
	
	private void OnClickButton( GameObject pTarget )
	{
		switch( pTarget.name )
		{
		case BUTTON_EXIT:
			OnClickExit();
			break;
		case BUTTON_RESUME:
			OnClickResume();
			break;
		case "Button-Buy":
			OnClickBuy();
			break;
		}
	}
}
