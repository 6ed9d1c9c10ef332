/*
 * Runs the ship menu step. On entry it grants the starter ship if missing, prices store-backed
 * ships from the product catalogue, adds every configured ship to the screen and unlocks the ones
 * the user owns. Selecting an owned ship stores it in the session and moves on to equipment
 * selection. Selecting a locked ship starts the purchase flow, which uses the platform store for
 * ships with a store id and the coin unlock dialog otherwise. Going back passes through
 * GameUnloadState before level selection.
 */
using System;
using Hello;
using Hello.Collections;

public class ApplicationSelectShipState : ApplicationBaseState {

	private bool _transitionToPrevious;
	private bool _transitionToNext;

	public ApplicationSelectShipState( ApplicationLogic pLogic ) : base( pLogic ) { }

	SelectShipScreen screen {
        get { return GetScreen<SelectShipScreen>(); }
        set { SetScreen<SelectShipScreen>( value ); }
    }

    public override void EnterState() {
        TransitionBegin();
        screen          = _logic.GetScreenByName("SELECT SHIP") as SelectShipScreen;
        screen.OnBuildComplete  = ( GUIScreenBase pScreen ) => {
            // The starter ship is granted on every build when missing, so the player always has a
            // ship to select.
            if (!_logic.playerInfo.user.Has(User.Item.startShipLevel1)) {
                _logic.playerInfo.user.Add(User.Item.startShipLevel1);
            }
            GameConfig.Instance.ships.ForEach( (ShipInfo pShip) => {
                // IAPCost is written only when a product is found, so a failed lookup keeps
                // whatever value it already held.
                if (pShip.IAPIdentifier_PlatformValue != string.Empty) {
                    Hello.Store.IStoreProduct product = _logic.GetProduct(pShip.IAPIdentifier_PlatformValue);
                    if( product != null ) {
                        pShip.IAPCost = product.formattedPrice.Replace(":", ",");
                        UnityEngine.Debug.Log( "price " + pShip.IAPCost + " found for " + pShip.title );
                    }
                }
                screen.AddShip(pShip);
                // Ships are unlocked on screen by index, depending on whether their backend id is
                // owned.
                if (_logic.playerInfo.user.Has(pShip.backendId)) {
                    screen.Unlock(pShip.index);
                }
            });
            screen.Refresh();
        };
        screen.OnShowComplete   = ( GUIScreenBase pScreen ) => {
            screen.OnClickPrevious  += OnClickPrevious;
            screen.OnClickBuy       += OnClickBuy;
            screen.OnClickRestore   += OnClickRestore;
            screen.OnSelectShip     += OnSelectShip;
            TransitionEnd();
        };
        _logic.backButtonAction     = OnClickPrevious;
        _logic.ChangeScreen( screen.name );
    }

    public override void ExitState() {
        TransitionBegin();
        screen.OnClickPrevious  -= OnClickPrevious;
        screen.OnClickBuy       -= OnClickBuy;
        screen.OnClickRestore   -= OnClickRestore;
        screen.OnSelectShip     -= OnSelectShip;

        // Emptied on exit so the next entry adds every ship again.
        screen.Clear();
        screen.OnHideComplete   = ( GUIScreenBase pScreen ) => {
            TransitionEnd();
        };
    }

    public override IState TransitionState() {
        // Going back wraps level selection in GameUnloadState, which is given the state to
        // continue to.
        if ( _transitionToPrevious == true )
            return new GameUnloadState( _logic, new ApplicationSelectLevelState( _logic ) );
        if ( _transitionToNext == true )
            return new ApplicationSelectEquipmentState( _logic );
        else
            return base.TransitionState();
    }

    void OnClickPrevious() {
        _transitionToPrevious   = true;
    }

    void OnClickBuy( ShipInfo pShip ) {
        BuyShip( pShip );
    }

    void OnClickRestore(ShipInfo pShip) {
        RestoreShip( pShip );
    }

    void RestoreShip(ShipInfo pShip) {
        // The callback grants the ship and unlocks it on screen; this method does nothing more.
        _logic.RestorePurchase(pShip.IAPIdentifier_PlatformValue, ()=> {
            _logic.playerInfo.user.Add( pShip.backendId );
            screen.Unlock( pShip.index );
            screen.Refresh();
        });
    }

    void OnSelectShip( ShipInfo pShip ) {
        // Only owned ships are selected; any other ship goes to the purchase flow instead.
        if ( _logic.playerInfo.user.Has( pShip.backendId ) ) {
            _logic.playerInfo.currentSession.ship    = pShip;
            GoogleAnalytics.SelectShip(_logic.playerInfo.currentSession.ship.title);
            if (_logic.menuAudio != null) {
            	_logic.menuAudio.Play(MenuAudio.Effects.EQUIP);
            }
            _transitionToNext   = true;
        } else {
            BuyShip( pShip );
        }
    }

    /// <summary>
    /// The store id is checked before ownership: ships with a store id always go to the platform
    /// purchase, and the ownership check below applies only to coin-priced ships.
    /// </summary>
    void BuyShip( ShipInfo pShip ) {
        if (pShip.IAPIdentifier_PlatformValue != string.Empty) {
            _logic.PurchaseProduct(pShip.IAPIdentifier_PlatformValue, ()=> {
                _logic.playerInfo.user.Add(pShip.backendId);
                screen.Unlock(pShip.index);
                screen.EnableInput();
                screen.Refresh();
            }, () => {
            	screen.EnableInput();
            });
            return;
        }

        if ( !_logic.playerInfo.user.Has( pShip.backendId ) ) {
            _logic.HideCurrencyBar();
            _logic.DisableActiveScreen();
            UnlockScreen unlockScreen   = _logic.GetScreenByName("UNLOCK") as UnlockScreen;
            unlockScreen.EnableScreen();

            // Coin path: with too few coins the dialog shows the shortfall; otherwise it confirms,
            // and OK charges the cost, grants the ship and refreshes the screen.
            if ( _logic.playerInfo.user.Coins < pShip.cost ) {

                unlockScreen.Broke( pShip.cost );
                // On this branch OK does not re-enable the active screen and opens the shop
                // instead.
                unlockScreen.OnClickOK  = ()=> {
                    unlockScreen.Hide();
                    _logic.ShowCurrencyBar();
					_logic.ShowCurrencyShop();
                };

            } else {
                unlockScreen.Confirm( pShip.cost );
                unlockScreen.OnClickOK  = ()=> {
                    unlockScreen.Hide();
                    _logic.ConsumeCreds( pShip.cost );
                    if (_logic.menuAudio != null) {
                    	_logic.menuAudio.Play( MenuAudio.Effects.BUY );
                    }
                    _logic.playerInfo.user.Add(pShip.backendId);
                    GoogleAnalytics.UnlockShip(pShip.index);
                    screen.Unlock(pShip.index);
                    screen.Refresh();
                    _logic.ShowCurrencyBar();
                    _logic.EnableActiveScreen();
                };
            }

            // Cancel serves both branches and brings back the currency bar and the active screen.
            unlockScreen.OnClickCancel  = ()=> {
                unlockScreen.Hide();
                _logic.ShowCurrencyBar();
                _logic.EnableActiveScreen();
            };
            unlockScreen.Show();
        }
    }
}
