/*
 * Runs the level menu step. On entry it drops any external track chosen earlier, grants the free
 * worlds, prices store-backed levels from the product catalogue and lists every configured level
 * with its unlock state and record. Selecting an owned level stores it in the session, then flags
 * a move to track selection for custom-track levels or to ship selection otherwise. Selecting a
 * locked level, or pressing Buy, starts a purchase: levels with a store id use the platform
 * purchase, and the rest use the coin unlock dialog. Restore grants a store-bought level again.
 */
using UnityEngine;
using System;

public class ApplicationSelectLevelState : ApplicationBaseState {

	/// <summary>
	/// Flags set by the button handlers and read by TransitionState.
	/// </summary>
	private bool _transitionToPrevious;
	private bool _transitionToNext;
    /// <summary>
    /// Set instead of _transitionToNext when the chosen level uses a custom track.
    /// </summary>
    bool _transitionToTrack;

	public ApplicationSelectLevelState( ApplicationLogic pLogic ) : base( pLogic ) { }

    SelectLevelScreen screen {
        get { return GetScreen<SelectLevelScreen>(); }
        set { SetScreen<SelectLevelScreen>( value ); }
    }

    public override void EnterState() {
        TransitionBegin();

        // Clears a track picked on an earlier visit to track selection, so the next level does not
        // start with it.
        if (iTunesObject.HasValidPlayObject()) {
            iTunesObject.PlayObject = null;
            iTunesObject.PlayId = null;
        }

        screen          = _logic.GetScreenByName("SELECT LEVEL") as SelectLevelScreen;
        screen.OnBuildComplete  = ( GUIScreenBase pScreen ) => {

            // These three world items are granted on every build when missing, so they are always
            // owned once the screen has been built.
            if (!_logic.playerInfo.user.Has(User.Item.world0)) {
                _logic.playerInfo.user.Add(User.Item.world0);
            }

            if (!_logic.playerInfo.user.Has(User.Item.world1)) {
                _logic.playerInfo.user.Add(User.Item.world1);
            }

            if (!_logic.playerInfo.user.Has(User.Item.world3)) {
                _logic.playerInfo.user.Add(User.Item.world3);
            }

            screen.Clear();
            GameConfig.Instance.levels.ForEach( (LevelInfo level) => {
                // Reset first, so a level with no store id, or whose product lookup fails, shows
                // an empty price instead of an old one.
                level.IAPCost = string.Empty;
                if (level.IAPIdentifier_PlatformValue != string.Empty) {
                    Hello.Store.IStoreProduct product = _logic.GetProduct(level.IAPIdentifier_PlatformValue);
                    if( product != null ) {
                        // Colons in the store's formatted price are replaced with commas before
                        // display.
                        level.IAPCost = product.formattedPrice.Replace(":", ",");
                        Debug.Log( "price " + level.IAPCost + " found for " + level.title );
                    }
                }
                // The one backend id gives both ownership (Has) and the stored record value (Get).
                level.unlocked  = _logic.user.Has( level.backendId );
                level.record    = _logic.user.Get( level.backendId );
                screen.AddLevel( level );
            });
            // Unlocks these three entries on the screen by name, apart from the user-record checks
            // above.
            screen.Unlock("TutorialScene");
            screen.Unlock("Level1Scene");
            screen.Unlock("Level2Scene");
            screen.Refresh();
        };
        // The background switches only once the screen is visible, just before the transition
        // ends.
        screen.OnShowComplete   = ( GUIScreenBase pScreen ) => {
            screen.OnClickPrevious  += OnClickPrevious;
            screen.OnSelectLevel    += OnSelectLevel;
            screen.OnClickBuy       += OnClickBuy;
            screen.OnClickRestore   += OnClickRestore;
            _logic.ChangeBackground(2);
            TransitionEnd();
        };
        _logic.ChangeScreen( screen.name );
        _logic.backButtonAction = OnClickPrevious;
    }

    public override void ExitState() {
        TransitionBegin();
        // Emptying the list on exit means the next entry rebuilds it from GameConfig.
        screen.Clear();
        screen.OnClickPrevious  -= OnClickPrevious;
        screen.OnSelectLevel    -= OnSelectLevel;
        screen.OnClickBuy       -= OnClickBuy;
        screen.OnClickRestore   -= OnClickRestore;
        screen.OnHideComplete   = ( GUIScreenBase pScreen ) => {
            TransitionEnd();
        };
    }

    /// <summary>
    /// The order of the checks decides when several flags are set: back first, then track
    /// selection, then ship selection.
    /// </summary>
    public override IState TransitionState() {
        if ( _transitionToPrevious == true )
            return new ApplicationMainMenuState( _logic );
        if ( _transitionToTrack == true )
            return new ApplicationSelectLevelTrackState( _logic );
        if ( _transitionToNext == true )
            return new ApplicationSelectShipState( _logic );
        else
            return base.TransitionState();
    }

    void OnClickPrevious() {
        _transitionToPrevious   = true;
    }

    /// <summary>
    /// Only owned levels are selected; any other level goes to the purchase flow instead.
    /// </summary>
    void OnSelectLevel(LevelInfo pLevel) {
        if (_logic.playerInfo.user.Has(pLevel.backendId)) {
            _logic.playerInfo.currentSession.level = pLevel;
            // Sets the default play mode; track selection can replace it for custom-track levels.
            FxLevelXStart.PlayMode = FxLevelXPlayMode.DefaultSong;
            GoogleAnalytics.SelectLevel(_logic.playerInfo.currentSession.level.index);
            if (_logic.menuAudio != null) {
                _logic.menuAudio.Play(MenuAudio.Effects.CLICK);
            }
            if (pLevel.customTrack) {
                _transitionToTrack = true;
            } else {
                _transitionToNext = true;
            }

        } else {
            BuyLevel(pLevel);
        }
    }

    void OnClickBuy( LevelInfo pLevel ) {
        BuyLevel(pLevel);
    }

    /// <summary>
    /// Does nothing for a level that is already owned. A level with a store id uses the platform
    /// purchase, whose success callback grants the item and refreshes the screen; both callbacks
    /// re-enable input.
    /// </summary>
    void BuyLevel( LevelInfo pLevel ) {
        if ( !_logic.playerInfo.user.Has( pLevel.backendId ) ) {

            if (pLevel.IAPIdentifier_PlatformValue != string.Empty) {
                _logic.PurchaseProduct(pLevel.IAPIdentifier_PlatformValue, () => {
                    _logic.playerInfo.user.Add(pLevel.backendId);
                    screen.Unlock(pLevel.title);
                    GoogleAnalytics.UnlockLevel(pLevel.index);
                    screen.Unlock(pLevel.title);
                    screen.Refresh();
                    screen.EnableInput();
                }, ()=> {
                	screen.EnableInput();
                });
                // Returning here keeps store-backed levels out of the coin path below.
                return;
            }

            _logic.HideCurrencyBar();
            _logic.DisableActiveScreen();
            UnlockScreen unlockScreen   = _logic.GetScreenByName("UNLOCK") as UnlockScreen;
            unlockScreen.EnableScreen();

            // Coin path: with too few coins the dialog shows the shortfall; otherwise it confirms,
            // and OK charges the cost, grants the level and refreshes the screen.
            if (_logic.playerInfo.user.Coins < pLevel.cost) {

                unlockScreen.Broke( pLevel.cost );
                // On this branch OK does not re-enable the active screen and opens the shop
                // instead.
                unlockScreen.OnClickOK  = ()=> {
                    unlockScreen.Hide();
                    _logic.ShowCurrencyBar();
                    _logic.ShowCurrencyShop();
                };

            } else {
                unlockScreen.Confirm( pLevel.cost );
                unlockScreen.OnClickOK  = ()=> {
                    unlockScreen.Hide();
                    _logic.ConsumeCreds( pLevel.cost );
                    if (_logic.menuAudio != null) {
                        _logic.menuAudio.Play( MenuAudio.Effects.BUY );
                    }
                    _logic.playerInfo.user.Add(pLevel.backendId);
                    GoogleAnalytics.UnlockLevel(pLevel.index);
                    screen.Unlock(pLevel.title);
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

    void OnClickRestore(LevelInfo pLevel) {
        RestoreLevel(pLevel);
    }

    /// <summary>
    /// The callback grants the level and unlocks it on screen; this method does nothing more.
    /// </summary>
    void RestoreLevel(LevelInfo pLevel) {
        _logic.RestorePurchase(pLevel.IAPIdentifier_PlatformValue, ()=> {
            _logic.playerInfo.user.Add(pLevel.backendId);
            screen.Unlock(pLevel.title);
            screen.Refresh();
        });
    }
}
