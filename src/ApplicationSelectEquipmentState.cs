/*
 * Runs the equipment menu step. On entry it empties the session inventory, loads each item's level
 * from the user record, builds the ship's slots and attaches the screen's handlers once the show
 * animation ends. Equipping charges coins and fills the first empty session slot, while tapping a
 * filled slot refunds that item and empties it. Upgrades go through the shared unlock dialog,
 * which either confirms the purchase or sends the player to the currency shop. Button handlers
 * only set flags, and TransitionState reads them to go back to ship selection or on to the game
 * boot.
 */
using UnityEngine;
using System;
using Hello;
using Hello.Collections;

public class ApplicationSelectEquipmentState : ApplicationBaseState {

	/// <summary>
	/// Set by the button handlers and read by TransitionState; the state never switches itself
	/// directly.
	/// </summary>
	private bool _transitionToPrevious;
	private bool _transitionToNext;

	public ApplicationSelectEquipmentState( ApplicationLogic pLogic ) : base( pLogic ) { }

	SelectEquipmentScreen screen {
        get { return GetScreen<SelectEquipmentScreen>(); }
        set { SetScreen<SelectEquipmentScreen>( value ); }
    }

    public override void EnterState() {
        TransitionBegin();

        // The inventory is cleared without a refund here; refunds happen only in GoToPreviousState
        // and when a filled slot is tapped.
        gameSession.ClearInventory();

        screen          = _logic.GetScreenByName( "SELECT EQUIPMENT" ) as SelectEquipmentScreen;
        screen.OnBuildComplete  = ( GUIScreenBase pScreen ) => {
        	// Each item's level is reloaded from the user record, keyed by its backend id, before
        	// the slots are built, so earlier upgrades show their current level.
        	GameConfig.Instance.items.ForEach( ( InventoryItem p ) => {
        		p.level = _logic.user.Get( p.backendId );
        	});
        	// The ship's slot count sets how many slots appear. The callback runs when a filled
        	// slot is tapped: it refunds that item's cost, clears its session entry and animates
        	// the slot empty.
        	screen.CreateInventory( _logic.playerInfo.currentSession.ship.slotCount, ( Menu3DItemSlot pItemSlot ) => {
        		// The item is matched by type, not by slot position, so when two items share a
        		// type the first one in the session inventory is removed.
        		int index = gameSession.inventory.IndexOf( (InventoryItem p) => { return p != null && p.itmType == pItemSlot.currentType; } );
                InventoryItem item  = gameSession.inventory[index];
                _logic.EarnCreds(item.cost);
                gameSession.inventory[index] = null;
                pItemSlot.AnimateUnset(0.34f);
        	});
        };
        // The handlers are attached only after the show animation, so input during the transition
        // is ignored; ExitState detaches the same four.
        screen.OnShowComplete   = ( GUIScreenBase pScreen ) => {
        	screen.OnClickPrevious  += GoToPreviousState;
            screen.OnClickGo        += GoToNextState;

            screen.OnEquipItem      += OnEquipItem;
            screen.OnUpgradeItem    += OnUpgradeItem;

            TransitionEnd();
        };
        // The hardware back button takes the same path as the Previous button, including the
        // refund.
        _logic.backButtonAction = GoToPreviousState;
        _logic.ChangeScreen( screen.name );
    }

    /// <summary>
    /// OnHideComplete is assigned rather than added, which replaces any earlier hide callback; the
    /// transition ends only when the screen has finished hiding.
    /// </summary>
    public override void ExitState() {
        TransitionBegin();
        screen.OnClickPrevious  -= GoToPreviousState;
        screen.OnClickGo        -= GoToNextState;

        screen.OnEquipItem      -= OnEquipItem;
        screen.OnUpgradeItem    -= OnUpgradeItem;
        screen.OnHideComplete   = ( GUIScreenBase pScreen ) => {
            TransitionEnd();
        };
    }

    /// <summary>
    /// Previous is checked first, so if both flags are set the state returns to ship selection.
    /// </summary>
    public override IState TransitionState() {
        if ( _transitionToPrevious == true )
            return new ApplicationSelectShipState( _logic );
        if ( _transitionToNext == true )
            return new GameBootState( _logic );
        else
            return base.TransitionState();
    }

    void GoToPreviousState() {
        // Refunds the summed cost of the current inventory before clearing it, so items equipped
        // here are not paid for when the player backs out.
        int inventoryCost = _logic.playerInfo.currentSession.GetInventoryCost();
        _logic.EarnCreds(inventoryCost);
        _logic.playerInfo.currentSession.ClearInventory();
        _transitionToPrevious   = true;
    }

    void GoToNextState() {
        _transitionToNext   = true;
    }

    void OnUpgradeItem( InventoryItem pItem ) {
    	BuyUpgrade( pItem );
    }

	/// <summary>
	/// Read again on each access, so it always follows the session that playerInfo holds at that
	/// moment.
	/// </summary>
	GameSessionInfo gameSession { get { return _logic.playerInfo.currentSession; } }

    void OnEquipItem( InventoryItem pItem ) {
        // With too few coins nothing is equipped. The dialog shows the shortfall; OK opens the
        // currency shop, and Cancel brings back the currency bar and the equipment screen.
        if ( _logic.user.Coins < pItem.cost ) {
            _logic.HideCurrencyBar();
            _logic.DisableActiveScreen();
            UnlockScreen unlockScreen  = _logic.GetScreenByName( "UNLOCK" ) as UnlockScreen;
            unlockScreen.EnableScreen();
            unlockScreen.Broke( pItem.cost );
            unlockScreen.OnClickOK   = ()=> {
                unlockScreen.Hide();
                _logic.ShowCurrencyBar();
				_logic.ShowCurrencyShop();
            };
            unlockScreen.OnClickCancel = ()=> {
                unlockScreen.Hide();
                _logic.ShowCurrencyBar();
                _logic.EnableActiveScreen();
            };
            unlockScreen.Show();
            return;
        }

        // The session's empty-slot search and the GUI's free-slot count must both show room; if
        // either is full the tap does nothing and no coins are spent.
        int index = gameSession.GetEmptyInventorySlot();
        if ( index != -1 ) {
            if ( screen.guiPlayerInventory.freeSlots > 0 ) {
                gameSession.inventory[index] = pItem;
                screen.guiPlayerInventory.AddItem( pItem.itmType );

                // Coins are taken only after the item is placed, so a full inventory never costs
                // anything.
                _logic.ConsumeCreds( pItem.cost );
                if (_logic.menuAudio != null) {
                	_logic.menuAudio.Play( MenuAudio.Effects.EQUIP );
                }
                GoogleAnalytics.SelectPowerup( pItem.title );
            }
        }
    }

    /// <summary>
    /// Upgrade flow. With too few coins the dialog shows the shortfall and OK opens the shop;
    /// otherwise it asks for confirmation, and OK charges upgradeCost, raises the level and saves
    /// it.
    /// </summary>
    void BuyUpgrade( InventoryItem pItem ) {
        _logic.HideCurrencyBar();
        _logic.DisableActiveScreen();
        UnlockScreen unlockScreen   = _logic.GetScreenByName("UNLOCK") as UnlockScreen;
        unlockScreen.EnableScreen();
        if ( _logic.playerInfo.user.Coins < pItem.upgradeCost ) {
            unlockScreen.Broke( pItem.upgradeCost );
            unlockScreen.OnClickOK  = ()=> {
                unlockScreen.Hide();
                _logic.ShowCurrencyBar();
				_logic.ShowCurrencyShop();
            };
        } else {
            unlockScreen.Confirm( pItem.upgradeCost );
            unlockScreen.OnClickOK  = ()=> {
                unlockScreen.Hide();
                if (_logic.menuAudio != null) {
                	_logic.menuAudio.Play( MenuAudio.Effects.BUY );
                }
                _logic.ConsumeCreds( pItem.upgradeCost );
                // Clamped to 0..MAX_INVENTORY_LEVEL: with a maximum of 3, level 2 becomes 3 and
                // level 3 stays 3.
                pItem.level = Mathf.Clamp( pItem.level + 1, 0, GameConfig.MAX_INVENTORY_LEVEL );
                // Saves the new level under the item's backend id, the same key EnterState reads
                // when it loads the levels.
                _logic.playerInfo.user.Add( pItem.backendId, pItem.level );
                GoogleAnalytics.UpgradePowerup( pItem.title, pItem.level );
                _logic.ShowCurrencyBar();
                _logic.EnableActiveScreen();
            };
        }
        unlockScreen.OnClickCancel = ()=> {
            unlockScreen.Hide();
            _logic.ShowCurrencyBar();
            _logic.EnableActiveScreen();
        };
        unlockScreen.Show();
    }
}
