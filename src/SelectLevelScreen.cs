/*
 * Level selection screen that keeps its own _levels list, sorted by each LevelInfo's index, and
 * shows the focused level's details and unlock buttons beside a swipe menu. Callers fill the list
 * with AddLevel, mark entries with Unlock and empty it with Clear. Focus events store the swipe
 * item's index and redraw the panel; that same index is used directly into _levels, so swipe items
 * must follow the sorted order. Button presses and selections report the LevelInfo at that index
 * through OnClickBuy, OnClickRestore and OnSelectLevel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SelectLevelScreen : GUIScreenBase
{
    //--------------------------------------
    // CONSTANTS
    //--------------------------------------	
	private const string SWIPE_MENU 					= "Swipe-Menu" ;
	private const string BUTTON_BUY_CREDS 				= "Button-Buy-Creds";
	private const string BUTTON_BUY_TIER 				= "Button-Buy-Tier";
	private const string BUTTON_RESTORE 				= "Button-Restore";
	private const string BUTTON_PREVIOUS 				= "Button-Previous";
	private const string LABEL_TITLE 					= "Label-Title";
	private const string LABEL_LEVEL 					= "Label-Level";
	private const string LABEL_SONG 					= "Label-Song";
	private const string LABEL_RECORD 					= "Label-Level-Record";
	private const string LABEL_RECORD_VALUE 			= "Label-Level-Record-Value";
	private const string LABEL_LEVEL_INFO				= "Label-Level-Info";
	private const string BUTTON_BUY_CREDS_LABEL 		= "Button-Buy-Creds-Label";
	private const string BUTTON_BUY_TIER_LABEL 			= "Button-Buy-Tier-Label";
	private const string LINE_3 						= "Dotted-Line-3";

    //--------------------------------------
    // PUBLIC PROPERTIES / VARIABLES
    //--------------------------------------
	public System.Action OnClickPrevious 			= null;
	public System.Action<LevelInfo> OnClickBuy 		= null;
	public System.Action<LevelInfo> OnClickRestore 	= null;
	public System.Action<LevelInfo> OnSelectLevel 	= null;

	
    //--------------------------------------
    // PRIVATE PROPERTIES / VARIABLES
    //-------------------------------------- 
	// Since we're dynamically loading the IAP objects based on what IAP calls back, and the level infos
	// are sorted via order, we have to handle the potential for null IAPs because some levels don't have IAP costs.
	// For this purpose, I'm having my own internal _levels list.
	private List<LevelInfo> _levels = new List<LevelInfo>();
	
	private SwipeMenu _swipeMenu;
	private int _focusedIndex;
	
	/// <summary>
	/// Label colors for unlocked and locked levels; each channel is written as a 0 to 255 value
	/// divided by 255f to fit the 0 to 1 range Color expects.
	/// </summary>
	private Color _colorACTIVE = new Color( 19/255f, 247/255f, 239/255f );
	private Color _colorLOCKED = new Color( 191/255f, 191/255f, 191/255f );
	
	public override void Build()
	{
		base.Build();

		
		SearchElement<UILabel>( LABEL_TITLE ).text 			= GlobalizedString( "Select-Level-Title" );
		SearchElement<UILabel>( LABEL_LEVEL ).text 			= string.Empty;
		SearchElement<UILabel>( LABEL_SONG ).text 			= string.Empty;
		SearchElement<UILabel>( LABEL_RECORD ).text 			= string.Empty;
		SearchElement<UILabel>( LABEL_LEVEL_INFO ).text 		= GlobalizedString( "Select-Level-Unlock-Description" );
		SearchElement<UILabel>( LABEL_RECORD_VALUE ).text 	= string.Empty;
		
		SearchElement<UILabel>( LABEL_LEVEL_INFO ).gameObject.SetActiveRecursively( false );
		SearchElement<UIButton>( BUTTON_BUY_CREDS ).gameObject.SetActiveRecursively( false );
		SearchElement<UIButton>( BUTTON_BUY_TIER ).gameObject.SetActiveRecursively( false );
		SearchElement<UIButton>( BUTTON_RESTORE ).gameObject.SetActiveRecursively( false );
		SearchElement<UISprite>( LINE_3 ).gameObject.SetActiveRecursively( false );
		
		_swipeMenu = SearchElement<SwipeMenu>( SWIPE_MENU );
		
		GetComponentInChildren<Camera>().enabled = false;
	}
	
	public override void Clear()
	{
		// Every held level is marked locked before the list is replaced, so LevelInfo objects
		// still referenced elsewhere also lose their unlocked flag.
		_levels.ForEach( ( p ) => { p.unlocked = false; } );
		_levels = new List<LevelInfo>();
		base.Clear();
	}
	
	public void AddLevel( LevelInfo pLevel )
	{
		_levels.Add( pLevel );
		// The whole list is re-sorted on each add, so positions follow ascending LevelInfo.index
		// whatever order levels arrive in; List.Sort is not stable, so equal indexes may trade
		// places.
		_levels.Sort( SortByOrder );
	}
	
	private int SortByOrder( LevelInfo pItem1, LevelInfo pItem2 )
		{
			// Ascending by index, e.g. indexes 2, 0, 1 sort to 0, 1, 2.
			return pItem1.index.CompareTo( pItem2.index );
		}
	
	public void Unlock( string pIdentifier )
	{
		// Levels are matched by title or scene, so two levels with the same title leave all but the
		// first locked; an unknown identifier is ignored.
		LevelInfo level = _levels.Find( (n)=>n.title == pIdentifier || n.scene == pIdentifier );
		if( level != null )
		{
			level.unlocked = true; 
		}
	}
	
	public void Refresh()
	{
		if( _focusedIndex < 0 )
		{
			return;
		}
		// _levels must hold an entry at the stored index, which starts at 0; indexing past the
		// end, including an empty list, throws ArgumentOutOfRangeException.
		UpdateContentByIndex( _focusedIndex );
	}
	
	protected override void ShowStart()
	{
		// Redraws the panel and resets each swipe item before the show sequence; ShowComplete
		// shows them again.
		Refresh();
		foreach( SwipeMenuItem menuItem in _swipeMenu.GetComponentInChildren<UIGrid>().GetComponentsInChildren<SwipeMenuItem>() )
		{
			menuItem.Reset();
		}
		
		if( sequenceBegin != null )
		{
			sequenceBegin.Play( ShowComplete );
		}
		else
		{
			ShowComplete();
		}
	}
	
	protected override void ShowComplete()
	{
		base.ShowComplete();
		foreach( SwipeMenuItem menuItem in _swipeMenu.GetComponentInChildren<UIGrid>().GetComponentsInChildren<SwipeMenuItem>() )
		{
			menuItem.Show();
		}
	}
	
	protected override void HideStart()
	{
		// Items are hidden before the end sequence plays, the reverse of the show order.
		foreach( SwipeMenuItem menuItem in _swipeMenu.GetComponentInChildren<UIGrid>().GetComponentsInChildren<SwipeMenuItem>() )
		{
			menuItem.Hide();
		}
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
		// Paired with -= in DisableInput; enabling twice in a row would add each handler twice.
		_swipeMenu.OnItemSelect += OnItemSelect;
		_swipeMenu.OnItemFocus 	+= OnItemFocus;
		_swipeMenu.EnableInput();
		AddInteractionElementListener( BUTTON_PREVIOUS, OnClickButton );
		AddInteractionElementListener( BUTTON_BUY_CREDS, OnClickButton );
		AddInteractionElementListener( BUTTON_BUY_TIER, OnClickButton );
		AddInteractionElementListener( BUTTON_RESTORE, OnClickButton );
	}
	
	public override void DisableInput()
	{
		base.DisableInput();
		_swipeMenu.OnItemSelect -= OnItemSelect;
		_swipeMenu.OnItemFocus 	-= OnItemFocus;
		_swipeMenu.DisableInput();
		RemoveInteractionElementListener( BUTTON_PREVIOUS, OnClickButton );
		RemoveInteractionElementListener( BUTTON_BUY_CREDS, OnClickButton );
		RemoveInteractionElementListener( BUTTON_BUY_TIER, OnClickButton );
		RemoveInteractionElementListener( BUTTON_RESTORE, OnClickButton );
	}
	
	private void OnClickButton( GameObject pTarget )
	{
		switch( pTarget.name )
		{
		case BUTTON_PREVIOUS:
			OnClickPrevious();
			break;
		case BUTTON_BUY_CREDS:
		// Both buy buttons raise the same delegate; which one is visible was already chosen in
		// UpdateContentByIndex from IAPCost.
		case BUTTON_BUY_TIER:
			// The level acted on is the one at _focusedIndex, the last focused swipe item.
			OnClickBuy( _levels[ _focusedIndex ] );
			break;
		case BUTTON_RESTORE:
			OnClickRestore( _levels[ _focusedIndex ] );
			break;
		}
	}
	
	private void OnItemSelect( SwipeMenuItem pItem )
	{
		// Selection is skipped when no OnSelectLevel handler is assigned.
		if( OnSelectLevel != null )
		{
			OnSelectLevel( _levels[ pItem.index ] );
		}
	}
	
	private void OnItemFocus( SwipeMenuItem pItem )
	{
		_focusedIndex = pItem.index;
		UpdateContentByIndex( pItem.index );
	}
	
	private void UpdateContentByIndex( int pIndex )
	{
		LevelInfo info = _levels[ pIndex ];
		
		// A null entry leaves the panel showing the previous level.
		if( info == null )
		{
			return;
		}
		
		// All four labels share one color: _colorACTIVE when unlocked, _colorLOCKED otherwise.
		Color activeColor = info.unlocked ? _colorACTIVE : _colorLOCKED;
		
		UILabel recordLabel = SearchElement<UILabel>( LABEL_RECORD );
		UILabel valueLabel 	= SearchElement<UILabel>( LABEL_RECORD_VALUE );
		
		SetLabel( SearchElement<UILabel>( LABEL_LEVEL ), info.level, activeColor );
		SetLabel( SearchElement<UILabel>( LABEL_SONG ), info.title, activeColor );
		SetLabel( recordLabel, "PERSONAL RECORD", activeColor );
		SetLabel( valueLabel, info.record.ToString( "N0" ), activeColor );

		
		// Centers the record label and its value as one row: each width is relative size times x
		// scale and the total adds a 20 margin, e.g. widths 200 and 100 give 320, so the record
		// label sits at x -160 and the value at -160 + 200 + 20 = 60.
		float recordWidth = recordLabel.relativeSize.x * recordLabel.transform.localScale.x;
		float valueWidth 	= valueLabel.relativeSize.x * valueLabel.transform.localScale.x;
		float margin		= 20;
		float totalWidth 	= recordWidth + valueWidth + margin;

		recordLabel.transform.localPosition = new Vector3( -( totalWidth / 2 ), 
			recordLabel.transform.localPosition.y, 
			recordLabel.transform.localPosition.z );
		
		// Reads the record label position assigned just above, so these two assignments must stay
		// in this order.
		valueLabel.transform.localPosition = new Vector3( recordLabel.transform.localPosition.x + recordWidth + margin, 
			valueLabel.transform.localPosition.y, 
			valueLabel.transform.localPosition.z );
		
		// The unlock text and the third dotted line show only while the level is locked.
		SearchElement<UILabel>( LABEL_LEVEL_INFO ).gameObject.SetActiveRecursively( !info.unlocked );
		SearchElement<UISprite>( LINE_3 ).gameObject.SetActiveRecursively( !info.unlocked );
			
		if( info.unlocked )
		{
			// An unlocked level shows no purchase or restore button.
			SearchElement<UIButton>( BUTTON_BUY_CREDS ).gameObject.SetActiveRecursively( false );
			SearchElement<UIButton>( BUTTON_BUY_TIER ).gameObject.SetActiveRecursively( false );
			SearchElement<UIButton>( BUTTON_RESTORE ).gameObject.SetActiveRecursively( false );
		}
		else
		{
		Debug.Log("COST: "+info.IAPCost);
			// A non-empty IAPCost shows the tier purchase and restore buttons with that text as
			// the price; an empty one shows only the creds button priced from info.cost, e.g.
			// 12500 shown as 12,500 under an English culture.
			if( info.IAPCost != string.Empty )
			{
				SearchElement<UIButton>( BUTTON_BUY_CREDS ).gameObject.SetActiveRecursively( false );
				SearchElement<UIButton>( BUTTON_BUY_TIER ).gameObject.SetActiveRecursively( true );
				SearchElement<UIButton>( BUTTON_RESTORE ).gameObject.SetActiveRecursively( true );
				SearchElement<UILabel>( BUTTON_BUY_TIER_LABEL ).text = info.IAPCost;
			}
			else
			{
				SearchElement<UIButton>( BUTTON_BUY_CREDS ).gameObject.SetActiveRecursively( true );
				SearchElement<UIButton>( BUTTON_BUY_TIER ).gameObject.SetActiveRecursively( false );
				SearchElement<UIButton>( BUTTON_RESTORE ).gameObject.SetActiveRecursively( false );
				SearchElement<UILabel>( BUTTON_BUY_CREDS_LABEL ).text = info.cost.ToString( "N0" );
			}
		}
		
	}	
	
	private void SetLabel( UILabel pLabel, string pText, Color pColor )
	{
		pLabel.text = pText;
		pLabel.color = pColor;	
	}
}
