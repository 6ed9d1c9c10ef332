/*
 * Runs the track menu for levels that allow a custom track. It builds a fixed list of built-in
 * songs, adds the exclusive mix only when the user's total score reaches the configured limit, and
 * records the song the player taps. On Next, the chosen song is stored on the session's level and
 * mapped to a play mode; any title not in the list is treated as an external track named by its
 * persistent id. Back, or resuming after an application pause, returns to level selection, and
 * Next goes on to ship selection.
 */
using UnityEngine;
using Hello;
using Hello.Collections;

public class ApplicationSelectLevelTrackState : ApplicationBaseState {

    private const string ARTIST = "Jalvoria";
    /// <summary>
    /// Song titles also serve as keys: OnClickNext matches these exact strings to choose the play
    /// mode.
    /// </summary>
    private const string EXCLUSIVE_MIX = "EXCLUSIVE MIX";
    private const string WAKE_ME_UP = "WAKE ME UP";
    private const string ANDROID_1_HEY_BROTHER = "HEY BROTHER";
    private const string ANDROID_2_YOU_MAKE_ME = "YOU MAKE ME";
    private const string ANDROID_3_ADDICTED_TO_YOU = "ADDICTED TO YOU";

    private bool _transitionToPrevious;
    private bool _transitionToNext;
    private int _songCount = -1;
    /// <summary>
    /// The last song tapped. OnClickNext reads its title, so a song must be selected before Next is
    /// pressed.
    /// </summary>
    private iTunesSong _activeSong;

    public ApplicationSelectLevelTrackState( ApplicationLogic pLogic ) : base( pLogic ) { }

    SelectTrackScreen screen {
        get { return GetScreen<SelectTrackScreen>(); }
        set { SetScreen<SelectTrackScreen>( value ); }
    }

    public override void EnterState() {
        TransitionBegin();

        screen          = _logic.GetScreenByName("SELECT TRACK") as SelectTrackScreen;
        screen.OnBuildComplete  = ( GUIScreenBase pScreen ) => {
            RefreshSongList();
        };
        screen.OnShowComplete   = ( GUIScreenBase pScreen ) => {
            screen.OnClickPrevious  += OnClickPrevious;
            screen.OnClickNext      += OnClickNext;
            screen.OnSelectTrack    += OnSelectTrack;
            screen.OnClickBuy       += OnClickBuy;
            _logic.ChangeBackground(2);
            TransitionEnd();
        };
        _logic.ChangeScreen( screen.name );
        _logic.backButtonAction = OnClickPrevious;
    }

    public override void ExitState() {
        TransitionBegin();
        screen.OnClickPrevious  -= OnClickPrevious;
        screen.OnClickNext      -= OnClickNext;
        screen.OnSelectTrack    -= OnSelectTrack;
        screen.OnClickBuy       -= OnClickBuy;
        screen.Clear();
        screen.OnHideComplete   = ( GUIScreenBase pScreen ) => {
            TransitionEnd();
        };
    }

    public override IState TransitionState() {
        if ( _transitionToPrevious == true )
            return new ApplicationSelectLevelState( _logic );
        if ( _transitionToNext == true )
            return new ApplicationSelectShipState( _logic );
        else
            return base.TransitionState();
    }

    void OnClickPrevious() {
        _transitionToPrevious   = true;
    }

    /// <summary>
    /// Each built-in title clears the external play id and sets its own mode; any other title is an
    /// external track whose persistent id goes to iTunesObject.
    /// </summary>
    void OnClickNext() {
        _logic.playerInfo.currentSession.level.track     = _activeSong;
        switch (_activeSong.Title) {
            case WAKE_ME_UP: 
                iTunesObject.PlayId = null;
                FxLevelXStart.PlayMode = FxLevelXPlayMode.DefaultSong;
                break;
            case EXCLUSIVE_MIX:
                iTunesObject.PlayId = null;
                FxLevelXStart.PlayMode = FxLevelXPlayMode.ExclusiveMix;
                break;
            case ANDROID_1_HEY_BROTHER: 
                iTunesObject.PlayId = null;
                FxLevelXStart.PlayMode = FxLevelXPlayMode.AndroidSong1;
                break;
            case ANDROID_2_YOU_MAKE_ME:
                iTunesObject.PlayId = null;
                FxLevelXStart.PlayMode = FxLevelXPlayMode.AndroidSong2;
                break;
            case ANDROID_3_ADDICTED_TO_YOU:
                iTunesObject.PlayId = null;
                FxLevelXStart.PlayMode = FxLevelXPlayMode.AndroidSong3;
                break;
            default:
                FxLevelXStart.PlayMode = FxLevelXPlayMode.iTunes;
                iTunesObject.PlayId = _activeSong.PersistentID;
                break;
        }
        
        GoogleAnalytics.SelectTrack(_logic.playerInfo.currentSession.level.track.Title);
        _transitionToNext   = true;
    }

    void OnSelectTrack( iTunesSong pTrack ) {
        _activeSong     = pTrack;
    }

    void OnClickBuy() {
        GoogleAnalytics.ClickITunes("Tracks");
    }

    /// <summary>
    /// Pausing does nothing; resuming flags a return to level selection, so the list is rebuilt on
    /// the next visit.
    /// </summary>
    override public void OnApplicationPause(bool pPause) {
        if (pPause) { }
        else {
            _transitionToPrevious = true;
        }
    }

    /// <summary>
    /// Built-in songs also use their title as persistent id, so every entry has an id.
    /// </summary>
    iTunesSong CreateSong( string pArtist, string pSong ) {
        return new iTunesSong() { Artist = pArtist, Title = pSong, PersistentID = pSong };
    }

    void RefreshSongList() {
        HelloList<iTunesSong> songs = new HelloList<iTunesSong>();
        // The exclusive mix is listed first when TotalScore >= exclusiveMixLimit: with a limit of
        // 1000, a score of 1000 shows five songs and 999 shows four.
        if (_logic.user.TotalScore >= GameConfig.Instance.exclusiveMixLimit)
            songs.Add( CreateSong(ARTIST, EXCLUSIVE_MIX) );
        songs.Add( CreateSong( ARTIST, WAKE_ME_UP ) );
        songs.Add( CreateSong( ARTIST, ANDROID_1_HEY_BROTHER ) );
        songs.Add( CreateSong( ARTIST, ANDROID_2_YOU_MAKE_ME ) );
        songs.Add( CreateSong( ARTIST, ANDROID_3_ADDICTED_TO_YOU ) );
        
        _songCount     = songs.Count;
        screen.Clear();
        // The list index is passed with each track and gives the screen its position.
        for (int i = 0; i < songs.Count; i++) {
            screen.addTrack( songs[i], i );
        }
    }
}
