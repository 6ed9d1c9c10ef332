/*
 * Handles the end of a run: on entry it resets time scales, restarts menu music, records the death
 * and submits the score. The game-over screen appears only after that save settles, with success
 * or error, or at once for a logged-out player. Once built, the screen is filled with player data;
 * once shown, its buttons are wired and earned credits are granted. Exit goes through an unload to
 * the main menu, and Play goes to equipment selection.
 */
using UnityEngine;
using System.Collections;

public class GameOverState : ApplicationBaseState
{
    private float _previousProgress;
    private bool _transitionToGame;
    private bool _transitionToNext;

    public GameOverState(ApplicationLogic pLogic) : base(pLogic)
    {

    }

    GameOverScreen _screen
    {
        get
        {
            return GetScreen<GameOverScreen>();
        }
        set
        {
            SetScreen<GameOverScreen>(value);
        }
    }

    public override void EnterState()
    {
        Hello.TimeScaleChannels.Reset();

        // start menu music
        if (_logic.menuAudio != null)
        {
            _logic.menuAudio.EnableAudioListener();
            _logic.menuAudio.StartMusic();
        }

        GoogleAnalytics.DieLevel(_logic.playerInfo.currentSession.level.index, _logic.playerInfo.currentSession.lap);

        TransitionBegin();

        // Taken on entry, before EarnCreds runs, and later passed to the screen together with the
        // current player data.
        _previousProgress = _logic.playerInfo.exclusiveMixProgress;

        _logic.ChangeBackground(1);
        _logic.ChangeScreen(null);
        // The back button behaves like the exit button.
        _logic.backButtonAction = OnClickExit;

        SaveScore();
    }

    void SaveScore()
    {
        _logic.user.onSave = OnSave;
        _logic.user.onError = OnError;
        _logic.user.Add(_logic.playerInfo.currentSession.level.backendId, _logic.playerInfo.currentSession.score);

        // A logged-out player is not left waiting on save callbacks: the handlers are detached and
        // the screen is shown right away.
        if (!_logic.playerInfo.user.IsLoggedIn)
        {
            _logic.user.onSave = null;
            _logic.user.onError = null;
            ShowScreen();
        }
    }

    /// <summary>
    /// Fires after a login started from the screen; it refreshes credits and re-fills the screen
    /// that is already shown.
    /// </summary>
    void OnLogin(string message)
    {
        _logic.user.onLogin = null;
        _logic.RefreshCreds();
        UpdateScreen();
    }

    void OnError(Hashtable pResponse)
    {
        _logic.user.onSave = null;
        _logic.user.onError = null;
        ShowScreen();
    }

    void OnSave(Hashtable pResponse)
    {
        // Save and error both detach the handlers first, so a later response does not open this
        // screen again.
        _logic.user.onSave = null;
        _logic.user.onError = null;
        ShowScreen();
    }

    void UpdateScreen()
    {
        _screen.SetData(_logic.playerInfo, _previousProgress);
    }

    void ShowScreen()
    {
        _logic.ShowCurrencyBar();

        Debug.Log("ShowScreen");
        _screen = _logic.GetScreenByName("GAME OVER") as GameOverScreen;
        _screen.OnBuildComplete = (GUIScreenBase pScreen) =>
        {
            UpdateScreen();
        };
        _screen.OnShowComplete = (GUIScreenBase pScreen) =>
        {
            _screen.OnClickExit = OnClickExit;
            _screen.OnClickPlay = OnClickPlay;
            _screen.OnClickLogin = OnClickLogin;
            _screen.OnClickShare = OnClickShare;

            // Credits are granted only after the show animation completes, and never for the
            // introduction level or for a score of zero or less.
            if (_logic.playerInfo.currentSession.level.backendId == User.Item.world0)
            {
                // no creds on introduction level
            }
            else if (_logic.playerInfo.currentSession.score > 0)
            {
                _logic.EarnCreds(_logic.playerInfo.currentSession.creditsEarned);
            }

            TransitionEnd();
        };

        _logic.ChangeScreen(_screen.name);
    }

    public override IState TransitionState()
    {
        // Exit is checked first, so if both flags were set, the exit path wins.
        if (_transitionToNext)
        {
            return new GameUnloadState(_logic, new ApplicationMainMenuState(_logic));
        }
        else if (_transitionToGame)
        {
            return new ApplicationSelectEquipmentState(_logic);
        }

        return base.TransitionState();
    }

    void OnClickExit()
    {
        _transitionToNext = true;
        GoogleAnalytics.ExitLevel(_logic.playerInfo.currentSession.level.index);
    }

    void OnClickPlay()
    {
        _transitionToGame = true;
        GoogleAnalytics.ReplayLevel(_logic.playerInfo.currentSession.level.index);
    }

    void OnClickLogin()
    {
        GoogleAnalytics.FacebookLogin();
        Debug.Log("GameOverState::OnClickLogin::1");
        if (!_logic.playerInfo.user.IsLoggedIn)
        {
            Debug.Log("GameOverState::OnClickLogin::2");
            _logic.playerInfo.user.onLogin = OnLogin;
            _logic.playerInfo.user.Login();
        }
    }

    void OnClickShare(string pMessage, string pImage, string pLink)
    {
        GoogleAnalytics.FacebookShare();
        _logic.playerInfo.user.Share(pMessage, pImage, pLink);
    }
}
