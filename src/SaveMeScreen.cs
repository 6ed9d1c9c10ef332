/*
 * Screen with Die and Use buttons that forwards each press to OnClickDie or OnClickUse, plus a
 * title and a count label. Build fills the title, and Set writes pLives into the count label
 * through a localized format string. Button listeners exist only between EnableInput and
 * DisableInput, and the shared OnClickButton handler tells the buttons apart by GameObject name.
 */
using System;
using UnityEngine;


public class SaveMeScreen : GUIScreenBase
{

    //--------------------------------------
    // CONSTANTS
    //--------------------------------------
	private const string BUTTON_DIE 	= "Button-Die"; 
	private const string BUTTON_USE 	= "Button-Use"; 
	private const string LABEL_TITLE	= "Label-UseExtraLifeTitle"; 
	private const string LABEL_LIFE_COUNT 	= "Label-ExtraLifeCount";
	
	//--------------------------------------
    // PUBLIC PROPERTIES / VARIABLES
    //--------------------------------------
	public System.Action OnClickDie 	= null; 
	public System.Action OnClickUse		= null; 
	
	public override void Build(){
		base.Build();
		SearchElement<UILabel>( LABEL_TITLE ).text 	= GlobalizedString( "Save-Me-Title" );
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
		AddInteractionElementListener( BUTTON_DIE, OnClickButton );
		AddInteractionElementListener( BUTTON_USE, OnClickButton );
	}
	
	public override void DisableInput()
	{
		base.DisableInput();
		RemoveInteractionElementListener( BUTTON_DIE, OnClickButton );
		RemoveInteractionElementListener( BUTTON_USE, OnClickButton );
	}
	
	private void OnClickButton( GameObject pTarget )
	{
		switch( pTarget.name )
		{
		case BUTTON_DIE:
			
			// A press with no delegate assigned does nothing.
			if( OnClickDie != null ) 
			{ 
				OnClickDie(); 
			}
				
			break;
		case BUTTON_USE:
		
			if( OnClickUse != null ) 
			{ 
				OnClickUse(); 
			}

				
			break;
		}
	}
	
	public void Set( int pLives )
	{
		// The GlobalizedString result is the format, so its {0} placeholder receives pLives, e.g.
		// 2 fills {0} with "2"; a template with a higher index such as {1} makes string.Format
		// throw FormatException.
		SearchElement<UILabel>( LABEL_LIFE_COUNT ).text 	= string.Format( GlobalizedString( "Save-Me-Life-Count" ), pLives );
	}
}
