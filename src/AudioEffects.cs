/*
 * Names each sound effect the game can request, from engine and pickup sounds to powerup and menu
 * cues, numbered in declaration order from zero.
 */
using UnityEngine;




public enum AudioEffects {
    EngineRunning,
    Pickup,
    FlipTunnel,
    WrongPickup,
    ObstacleHit,
    EngineStart,
    PickupMissed,
    Dash,
    SlowMoActive,
    ShieldLoop,
    ShieldActive,
    PowerupReached,
    ObstaclePassBy,
    MenuSwipe,
    HealActivate,
    GeneralEquipment,
    BoostActivte,
    FiveXScoreActive,
    ShipDestroy,
    MagnetLoop,
    MagnetStart
} //enum
