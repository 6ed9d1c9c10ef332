/*
 * Prepares a freshly loaded level for play: entry clears the HUD, hooks the level's event nodes to
 * lap, depot, tutorial and spawner handling, resets the run and starts the level. A one-second
 * countdown in the updates then moves to GamePlayState. The callbacks set here are stored on the
 * event nodes, the HUD and the power-up handler, so they outlive this state.
 */
using UnityEngine;
using System;

public class GameSetupState : GameBaseState
{
    /// <summary>
    /// Seconds counted down by UpdateState before GamePlayState takes over.
    /// </summary>
    float _delay = 1.0f;
    bool _transitionToNextState;

    HUD _hudCache;
    /// <summary>
    /// Looked up by name once, then cached for the life of this state.
    /// </summary>
    HUD hud
    {
        get
        {
            if (_hudCache == null)
            {
                _hudCache = _logic.GetScreenByName("HUD") as HUD;
            }

            return _hudCache;
        }
    }

    Level _level;

    GameSessionInfo session
    {
        get
        {
            return _logic.playerInfo.currentSession;
        }
    }

    public GameSetupState(ApplicationLogic pLogic)
        : base(pLogic)
    {

    }

    public override void EnterState()
    {
        _level = _logic.FindLevelReference();

        TransitionBegin();

        Hello.TimeScaleChannels.Reset();
        hud.Reset();
        InitGame();

        GC.Collect();

        TransitionEnd();
    }

    void ShowNewLapMessage(Level _level)
    {
        _level.SetTimescale(0.6f);
        // Shows the lap number, then advances it: with lap 0 the message reads 1 and lap becomes
        // 1; from the tutorial lap -1 it reads 0 and play moves to lap 0.
        hud.ShowTrackCompleteMessage(1 + session.lap++, 3.0f, () =>
        {
            _level.SetTimescale(1f);
        });

        hud.SetLapMultiplier(session.GetMultiplier());
        LevelEffects.NewLap(_level, session.lap);
    }

    void ShowTutorialMessage(Level _level)
    {
        if (session.lap == -1)
        {
            int _tutorialIndex = _level.tutorialCounter;
            if (_tutorialIndex < GameConfig.Instance.tutorialMessages.Length)
            {
                TutorialMessage _msg = GameConfig.Instance.tutorialMessages[_tutorialIndex];
                _level.SetTimescale(0.6f);
                hud.DisplayCenterMessage(_msg.message, _msg.duration, () =>
                {
                    _level.SetTimescale(1f);
                });
            }

            // Reaching the last message marks the tutorial as done: with 3 messages, counters 0
            // and 1 only display, and counter 2 displays and sets the flag.
            if (_tutorialIndex >= GameConfig.Instance.tutorialMessages.Length - 1)
            {
                GameConfig.Instance.hasDoneTutorial = true;
            }

            _level.tutorialCounter++;
        }
    }

    void InitGame()
    {
        Level _level = _logic.FindLevelReference();

        hud.Clear();

        _level.spawnerEvents.events.ForEach((EventNode pEvent) =>
        {
            pEvent.OnEnable = (EventNode e) =>
            {
                if (e.nodeType == EventNode.Type.SET_SPAWN_SETTINGS)
                {
                    // The lap is read when the node fires, so spawner settings follow the current
                    // lap rather than the lap at setup time.
                    _level.chunkHandler.SetSpawnerSetting(pEvent.spawnerSettings.Select(session.lap));
                }
            };
        });

        hud.OnBuildComplete = (GUIScreenBase pScreen) =>
        {
            hud.CreateInventory(_logic.playerInfo.currentSession.ship.slotCount, OnUsePower);

            _logic.playerInfo.currentSession.inventory.ForEach((InventoryItem p) =>
            {
                if (p != null)
                {
                    hud.playerInventory.AddItem(p.itmType);
                }
            });
            // Cleared after running, so a later build-complete event does not create the inventory
            // again.
            hud.OnBuildComplete = null;

        };

        _level.shipEvents.events.ForEach((EventNode pEvent) =>
        {
            pEvent.OnEnable = (EventNode e) =>
            {
                switch (e.nodeType)
                {
                    case EventNode.Type.DEPOT_MODE_START:
                        _level.fixedSpeed = true;
                        _level.fixedSpeedValue = 40.0f;
                        break;
                    case EventNode.Type.DEPOT_MODE_END:
                        _level.fixedSpeed = false;
                        break;
                    case EventNode.Type.NEW_LAP:
                        ShowNewLapMessage(_level);
                        break;
                    case EventNode.Type.TUTORIAL_NODE:
                        ShowTutorialMessage(_level);
                        break;
                }
            };
        });

        session.ResetRun();

        // A lap of -1 marks a tutorial run; it is set after ResetRun, so this is the value
        // BeginLevel receives.
        if (!GameConfig.Instance.hasDoneTutorial && session.level.hasTutuorial)
        {
            session.lap = -1;
        } else
        {
            session.lap = 0;
        }

        _level.BeginLevel(_logic.playerInfo.currentSession);

        GoogleAnalytics.StartLevel(_logic.playerInfo.currentSession.level.index);
        LevelEffects.BeginLevel(_level, _logic.playerInfo);
    }

    void OnUsePower(Menu3DItemSlot pSlot)
    {
        // Only one power can run at a time; presses while any power is active are ignored.
        if (session.powerupHandler.isAnyPowerActive()) return;

        InventoryItem _data = _logic.playerInfo.currentSession.UseItem(pSlot.currentType);

        if (_data != null)
        {
            ActivatePower(_data);
            pSlot.AnimateUnset(_data.duration);
        }

        if (session.freeInventorySlots == session.freeInventorySlots - 1)
        {
            SetNextChainItem();
        }
    }

    void ActivatePower(InventoryItem p)
    {
        LevelEffects.PowerBegin(_level, p.itmType);
        // The callback runs when the power ends: it undoes the level effect, clears the slot still
        // animating for this item type and, if allowed, fills the next chain item, then refreshes
        // the multiplier.
        session.powerupHandler.ActivatePower(p, () =>
        {
            // Effect De-active
            LevelEffects.PowerEnd(_level, p.itmType, _logic.playerInfo);

            // HUD Remove power
            Menu3DItemSlot _slot = hud.playerInventory.allSlots.Find((Menu3DItemSlot pSlot) =>
            {
                return pSlot.isAnimating && pSlot.currentType == p.itmType;
            });

            if (_slot != null)
            {
                _slot.Unset();
            }

            if (CanSetNextChainItem())
            {
                SetNextChainItem();
            }

            hud.SetLapMultiplier(session.GetMultiplier());
        });

        // Refreshed now and again when the power ends, so the HUD shows the value both while the
        // power is active and after it.
        hud.SetLapMultiplier(session.GetMultiplier());
    }

    protected override void UpdateState()
    {
        if (_delay > 0)
        {
            _delay -= Time.deltaTime;
        }
        else
        {
            // Set once the delay has run down to zero or below.
            _transitionToNextState = true;
        }
    }

    public override void ExitState()
    {
        // Hidden only when leaving this state, after the delay.
        _logic.HideLoadingLevel();
    }

    public override IState TransitionState()
    {
        if (_transitionToNextState)
        {
            return new GamePlayState(_logic);
        }

        return base.TransitionState();
    }
}
