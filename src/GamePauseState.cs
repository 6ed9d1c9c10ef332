/*
 * Pauses a running game: entry freezes level effects, the level and the HUD inventory, and wires
 * the pause screen. Each update then polls the logic's paused flag and, once it clears, reverses
 * those steps and returns to GamePlayState.
 */
using UnityEngine;

public class GamePauseState : ApplicationBaseState
{
    Level _level;
    HUD _hud;
    PauseScreen _pause;

    public GamePauseState(ApplicationLogic pLogic, HUD pHud, Level pLevel) : base(pLogic)
    {
        _level = pLevel;
        _hud = pHud;
    }

    public override void EnterState()
    {
        LevelEffects.PauseGame(_level, _logic.playerInfo);

        _level.Pause();
        _hud.playerInventory.Pause();

        _pause = _logic.GetScreenByName("PAUSE") as PauseScreen;
        _pause.OnClickExit = OnClickExit;
        _pause.OnClickBuy = OnClickBuy;

        _logic.backButtonAction = _logic.ResumeGame;
    }

    protected override void UpdateState()
    {
        if (_logic.isGamePaused == false)
        {
            _level.Unpause();
            LevelEffects.ResumeGame(_level, _logic.playerInfo);
            _hud.playerInventory.Unpause();

            GotoState(new GamePlayState(_logic));
        }
    }

    void OnClickExit()
    {
        _pause.Hide();

        GoogleAnalytics.ExitLevel(_logic.playerInfo.currentSession.level.index);

        // Leaving from pause skips the resume path and goes through GameUnloadState to the main
        // menu.
        GotoState(new GameUnloadState(_logic, new ApplicationMainMenuState(_logic)));
    }

    void OnClickBuy()
    {
        GoogleAnalytics.ClickITunes("Pause");
    }
}
