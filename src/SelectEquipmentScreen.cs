/*
 * Equipment screen pairing a swipe menu of items from GameConfig.Instance.items with a panel
 * showing the focused item's title, cost, description and upgrade level. Focusing a swipe item
 * stores its index in _focusedIndex and redraws the panel; selecting one raises OnEquipItem, and
 * the Upgrade button raises OnUpgradeItem for the stored index. Swipe item indexes are used
 * directly into GameConfig.Instance.items, so both must share one order, and Build must run first
 * because the other methods use the _swipeMenu it finds.
 */
using System;
using UnityEngine;

public class SelectEquipmentScreen : GUIScreenBase
{
    //--------------------------------------
    // CONSTANTS
    //--------------------------------------	
	private const string INVENTORY_HOLDER 				= "EquipmentInventoryHolder";
	private const string SWIPE_MENU 					= "Swipe-Menu" ;
	private const string BUTTON_PREVIOUS 				= "Button-Previous";
	private const string BUTTON_GO 						= "Button-Go";
	private const string LABEL_TITLE 					= "Label-Title";
	private const string LABEL_POWERUP 					= "Label-Powerup";
	private const string LABEL_DESCRIPTION 				= "Label-Description";
	private const string LABEL_UPGRADE 					= "Label-Upgrade";
	
	private const string BUTTON_UPGRADE		 			= "Button-Upgrade";
	private const string LABEL_BUTTON_UPGRADE 			= "Label-Button-Upgrade";
	
	private const string UPGRADE_HOLDER			 		= "UpgradeHolder";
	
	private const string POWERUPS_CREDS_SYMBOL 			= "Powerup-Creds-Symbol";

    //--------------------------------------
    // PUBLIC PROPERTIES / VARIABLES
    //--------------------------------------
	public System.Action OnClickPrevious 	= null;
	public System.Action OnClickGo 			= null;
	public System.Action<InventoryItem> OnEquipItem 	= null;
	public System.Action<InventoryItem> OnUpgradeItem 	= null;

	public Menu3DSlotList guiPlayerInventory = null;
	
    //--------------------------------------
    // PRIVATE PROPERTIES / VARIABLES
    //-------------------------------------- 
	private Transform[] _upgradeTree;
	private Vector3 _inventoryStartLocation;
	
	private SwipeMenu _swipeMenu;
	/// <summary>
	/// Written only by OnItemFocus; as an int field it starts at 0, so a Refresh before any focus
	/// draws the first item.
	/// </summary>
	private int _focusedIndex;
	
	
	/// <summary>
	/// Local positions for the upgrade holder: the first while upgrades remain, the second once the
	/// item is at the top level.
	/// </summary>
	private readonly Vector3 UPGRADE_POSITION = new Vector3 (-321, -558, 0);
	private readonly Vector3 UPGRADE_POSITION_COMPLETE = new Vector3 (-104, -558, 0);
	
	public override void Build()
	{
		base.Build();

		// Five spots, UpgradeSpot-0 to UpgradeSpot-4, are looked up and all start inactive; the
		// array length later serves as the top item level in UpdateContentByIndex.
		int upgradeCount = 5;
		_upgradeTree = new Transform[upgradeCount];
		for( int i = 0; i < upgradeCount; i++ )
		{
			_upgradeTree[i] 	= SearchElement<Transform>( "UpgradeSpot-" + i );
			SetUpgradeSprite( _upgradeTree[i], false );
		}
		
		SearchElement<UILabel>( LABEL_TITLE ).text 			= GlobalizedString( "Select-Equipment-Title" );
		SearchElement<UILabel>( LABEL_UPGRADE ).text 		= GlobalizedString( "Select-Equipment-Upgrade" );
		SearchElement<UILabel>( LABEL_POWERUP ).text 		= string.Empty;
		SearchElement<UILabel>( LABEL_DESCRIPTION ).text 	= string.Empty;
		// The upgrade button, upgrade holder and creds symbol stay hidden until an item is
		// focused.
		SearchElement<Transform>( BUTTON_UPGRADE ).gameObject.SetActiveRecursively( false );
		SearchElement<Transform>( UPGRADE_HOLDER ).gameObject.SetActiveRecursively( false );
		
		SearchElement<UISprite>( POWERUPS_CREDS_SYMBOL ).gameObject.SetActiveRecursively( false );
		
		_swipeMenu = SearchElement<SwipeMenu>( SWIPE_MENU );
		_swipeMenu.Reset();
		
		// Each swipe item's 3D slot is set to the item type found at that swipe item's own index
		// in GameConfig.Instance.items.
		GetComponentsInChildren<SwipeMenuItem>().ForEach( ( p ) => {
			p.GetComponentInChildren<Menu3DItemSlot>().EnableType(
				GameConfig.Instance.items[ p.index ].itmType, 
				true, 
				false, 
				Menu3DItemSlot.GUIColor.WHITE );
			
		} );
		
	}
	
	public void CreateInventory( int pSlotCount, Action<Menu3DItemSlot> pOnClick )
	{
		// Passes pSlotCount, pOnClick, the inventory holder and a spacing vector of 130 along x; a
		// second call replaces guiPlayerInventory.
		guiPlayerInventory = new Menu3DSlotList ( pSlotCount, 
			pOnClick, 
			SearchElement<Transform>( INVENTORY_HOLDER ), 
			Vector3.right * 130 ); 
	}
				
	public override void EnableScreen()
	{
		base.EnableScreen();
		// The null check covers an enable that comes before Build has found the swipe menu.
		if( _swipeMenu != null )
		{
			_swipeMenu.Reset();
		}
	}
	
	public void Refresh()
	{
		if( _focusedIndex < 0 )
		{
			return;
		}
		// Redraws from the stored index, so changes to the item's level or cost show without a new
		// focus event.
		UpdateContentByIndex( _focusedIndex );
	}
	
	protected override void ShowStart()
	{
		// The panel is redrawn and every swipe item reset before the show sequence; the items are
		// shown again only in ShowComplete.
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
		// Paired with -= in DisableInput; calling EnableInput twice without DisableInput between
		// would add each handler twice and double every event.
		_swipeMenu.OnItemSelect += OnItemSelect;
		_swipeMenu.OnItemFocus 	+= OnItemFocus;
		_swipeMenu.EnableInput();
		AddInteractionElementListener( BUTTON_PREVIOUS, OnClickButton );
		AddInteractionElementListener( BUTTON_GO, OnClickButton );
		AddInteractionElementListener( BUTTON_UPGRADE, OnClickButton );
	}
	
	public override void DisableInput()
	{
		_swipeMenu.OnItemSelect -= OnItemSelect;
		_swipeMenu.OnItemFocus 	-= OnItemFocus;
		_swipeMenu.DisableInput();
		RemoveInteractionElementListener( BUTTON_PREVIOUS, OnClickButton );
		RemoveInteractionElementListener( BUTTON_GO, OnClickButton );
		RemoveInteractionElementListener( BUTTON_UPGRADE, OnClickButton );
	}
	
	private void OnClickButton( GameObject pTarget )
	{
		switch( pTarget.name )
		{
		case BUTTON_PREVIOUS:
			OnClickPrevious();
			break;
		case BUTTON_GO:
			OnClickGo();
			break;
		case BUTTON_UPGRADE:
			// The target is the item at _focusedIndex, the last one focused in the swipe menu, not
			// the last one selected.
			OnUpgradeItem( GameConfig.Instance.items[ _focusedIndex ] );
			break;
		}
	}
	
	private void OnItemSelect( SwipeMenuItem pItem )
	{
		InventoryItem item = GameConfig.Instance.items[ pItem.index ];
		OnEquipItem( item );
	}
	
	private void OnItemFocus( SwipeMenuItem pItem )
	{
		_focusedIndex = pItem.index;
		UpdateContentByIndex( pItem.index );
	}
	
	private void UpdateContentByIndex( int pIndex )
	{
		InventoryItem item = GameConfig.Instance.items[ pIndex ];
		// Title and cost are joined by one space, e.g. a title of Shield with cost 500 gives
		// "Shield 500".
		SearchElement<UILabel>(LABEL_POWERUP ).text = item.title +" "+ item.cost;
		SearchElement<UILabel>(LABEL_DESCRIPTION ).text = item.description;
		
		SearchElement<UISprite>( POWERUPS_CREDS_SYMBOL ).gameObject.SetActiveRecursively( true );
		// The symbol is placed after the header text is set, because its position depends on the
		// label's new width.
		UpdateCredsSymbolPosition( SearchElement<UILabel>( LABEL_POWERUP ), SearchElement<UISprite>( POWERUPS_CREDS_SYMBOL ), 60 );
		
		// We still have an upgrade left to try lets show the upgrade stuffs
		if( item.level < _upgradeTree.Length )
		{
		
			// With five spots, an item at level 3 still has an upgrade (3 < 5) and shows the
			// button; level 5 goes to the else branch.
			SearchElement<Transform>( BUTTON_UPGRADE ).gameObject.SetActiveRecursively( true );
			SearchElement<Transform>( UPGRADE_HOLDER ).gameObject.SetActiveRecursively( true );
			// "N0" formats a whole number with the current culture's digit groups.
			SearchElement<UILabel>( LABEL_BUTTON_UPGRADE ).text = GameConfig.Instance.items[ pIndex ].upgradeCost.ToString( "N0" );
			
			// Setting positions
			SearchElement<Transform>( UPGRADE_HOLDER ).gameObject.transform.localPosition = UPGRADE_POSITION;
			SearchElement<UILabel>( LABEL_UPGRADE ).text = GlobalizedString( "Select-Equipment-Upgrade" );
			
		}
		// Maxxed, unfortunately this logic sucks so its hard coded since there aren't any more infinite upgrades.
		else
		{
			// At the top level the upgrade button is hidden but the holder stays visible, moved to
			// the second position and showing the max text.
			SearchElement<Transform>( BUTTON_UPGRADE ).gameObject.SetActiveRecursively( false );
			SearchElement<Transform>( UPGRADE_HOLDER ).gameObject.SetActiveRecursively( true );
			SearchElement<Transform>( UPGRADE_HOLDER ).gameObject.transform.localPosition = UPGRADE_POSITION_COMPLETE;
			SearchElement<UILabel>( LABEL_UPGRADE ).text = GlobalizedString( "Select-Equipment-UpgradeMax" );
		}
		
		for( int i = 0; i < _upgradeTree.Length; i++ )
		{
			// Spot i lights when level exceeds i, so level 2 lights spots 0 and 1 and leaves 2 to
			// 4 inactive.
			SetUpgradeSprite( _upgradeTree[ i ], item.level > i );
		}
	}
	
	private void SetUpgradeSprite( Transform pTransform, bool pPurchased )
	{
		pTransform.GetComponent<UISprite>().spriteName = pPurchased ? "Powerup-Level-Active" : "Powerup-Level-Inactive";
	}
	
	private void UpdateCredsSymbolPosition( UILabel pLabel, UISprite pSymbol, float pMargin )
	{
		Vector3 size = new Vector3(
			pLabel.relativeSize.x * pLabel.transform.localScale.x,
			0,
			0
		);
		
		// The symbol's x is half of the label's x plus its scaled width, plus pMargin, e.g. label
		// at x 100 with width 200 and margin 60 gives (100 + 200) / 2 + 60 = 210; y and z are
		// kept.
		pSymbol.transform.localPosition = new Vector3(
			( pLabel.transform.localPosition.x + size.x ) / 2f + pMargin, 
			pSymbol.transform.localPosition.y, 
			pSymbol.transform.localPosition.z );	
	}
	
	public override void Resume()
	{
		base.Resume();
		// Resuming re-shows every swipe item, as ShowComplete does.
		foreach( SwipeMenuItem menuItem in _swipeMenu.GetComponentInChildren<UIGrid>().GetComponentsInChildren<SwipeMenuItem>() )
		{
			menuItem.Show();
		}	
	}
}
