/*
 * Shared base for in-game states. It gives them the current session, a HUD screen cached on first
 * use, and the chain-item logic. The next chain item is drawn from the game config along with a
 * random chain count shown on the HUD. EarnChainItem places that item in the first empty inventory
 * slot when both the session and the HUD have room, then picks a new one or hides the counter.
 * Aborting a shield ends the shield power, clears its animating HUD slot and may start a new chain
 * item.
 */
using UnityEngine;
using Hello;

public class GameBaseState : ApplicationBaseState {

    /// <summary>
    /// Filled on the first use of _hud and kept for the life of the state.
    /// </summary>
    HUD _hudCache;
    protected Level _level;

    public GameBaseState( ApplicationLogic pLogic ) : base( pLogic ) { }

    protected GameSessionInfo session { get { return _logic.playerInfo.currentSession; } }
    protected HUD _hud {
        get {
            if ( _hudCache == null ) {
                _hudCache    = _logic.GetScreenByName( "HUD" ) as HUD;
            }
            return _hudCache;
        }
    }

    protected void AbortShield() {
        // power out
        session.powerupHandler.CompletePower(InventoryItem.Type.SHIELD);

        // show hit effect
        Menu3DItemSlot slot      = _hud.playerInventory.allSlots.Find( (Menu3DItemSlot p) => { return p.currentType   == InventoryItem.Type.SHIELD && p.isAnimating == true; });
        if (slot != null) {
            slot.Unset();
        }

        LevelEffects.ShieldLost(_level);

        if (CanSetNextChainItem()) {
            SetNextChainItem();
        }
    }

    protected void EarnChainItem() {
        if (session.nextChainItem != null) {
            int index = _logic.playerInfo.currentSession.GetEmptyInventorySlot();
            // Both the session and the HUD must have room; otherwise the earned item is lost,
            // because nextChainItem is cleared below in either case.
            if ( index != -1 && _hud.playerInventory.freeSlots > 0 ) {
                AudioManager.Play(AudioEffects.PowerupReached);
                _logic.playerInfo.currentSession.inventory[index] = session.nextChainItem;
                _hud.playerInventory.AddItem( session.nextChainItem.itmType );
            }
        }
        session.nextChainItem       = null;
        if (CanSetNextChainItem()) {
            SetNextChainItem();
        } else {
            DisalbeNextChainItem();
        }
    }

    protected bool CanSetNextChainItem() {
        int index = session.GetEmptyInventorySlot();
        // True only when no chain item is pending and both inventories have space.
        return session.nextChainItem == null && index != -1 && _hud.playerInventory.freeSlots > 0;
    }

    protected void SetNextChainItem() {
        session.nextChainItem   = GameConfig.Instance.GetSpawnItem();
        // The chain length is drawn from the item's own min..max range; Unity's int Range excludes
        // its upper bound, hence the + 1.
        session.nextChain   = UnityEngine.Random.Range(session.nextChainItem.chainRangeMin, session.nextChainItem.chainRangeMax + 1);
        _hud.ChainItemCounter   = true;
        _hud.UpdateNextChain( session.nextChain );
    }

    protected void DisalbeNextChainItem() {
        _hud.ChainItemCounter   = false;
        session.nextChainItem   = null;
    }

    /// <summary>
    /// Static, so it can be called without a state instance; invulnerability lasts
    /// afterHitInvulnerableTime, and the visual effect ends in the completion callback.
    /// </summary>
    public static void MakeInvulnerable( GameSessionInfo session, Level pLevel ) {
        LevelEffects.InvurnabilityBegin(pLevel);
        session.powerupHandler.ActivateInvulnerability(GameConfig.Instance.afterHitInvulnerableTime, ()=> {
            LevelEffects.InvurnabilityEnd(pLevel);
        });
    }
}
