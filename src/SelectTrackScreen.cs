/*
 * Track selection screen: addTrack creates one menu item per song under the swipe grid, and
 * clicking an item records it as focused, reports its song through OnSelectTrack and highlights
 * it. The Next button appears only while an item is highlighted. Clear destroys the items and
 * resets the menu, so tracks must be re-added afterwards.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectTrackScreen : GUIScreenBase {

    // Elements

    private const string
          SWIPE_MENU = "Swipe-Menu"
        , SWIPE_GRID = "Grid"
        , BUTTON_PREVIOUS = "Button-Previous"
        , BUTTON_NEXT = "Button-Go"
        , BUTTON_BUY = "Button-Itunes"
        , LABEL_TITLE = "Label-Title"
        , LABEL_INFO = "Label-Info"
        , LABEL_BUY_TITLE = "Label-Buy-Title"
        , LINE_3 = "Dotted-Line-3"
    ;

    // Callbacks

    public System.Action
        OnClickPrevious
        , OnClickNext
    ;

    public System.Action<iTunesSong>
        OnSelectTrack
    ;

    public System.Action
        OnClickBuy
    ;

    // Properties

    private SwipeMenu _swipeMenu;

    private UIGrid _swipeGrid;

    /// <summary>
    /// Set by addTrack so that a batch of additions causes a single grid reposition in the next
    /// UpdateScreen.
    /// </summary>
    private bool _needsReposition;

    private List<iTunesSong> _songs;

    /// <summary>
    /// -1 means no track has been chosen.
    /// </summary>
    private int _focusedIndex = -1;

    private Color
        _colorACTIVE = new Color(0.98039216f, 0.95686275f, 0.3254902f)
        , _colorLOCKED = new Color(0.7490196f, 0.7490196f, 0.7490196f)
    ;

    public SelectTrackScreen(){}

    public override void Build()
    {
        SearchElement<UILabel>( LABEL_TITLE ).text = GlobalizedString( "Select-Track-Title" );
        SearchElement<UILabel>( LABEL_INFO ).text = GlobalizedString( "Select-Track-Info-Android" );
        SearchElement<UILabel>( LABEL_BUY_TITLE ).text = GlobalizedString( "Select-Track-Buy-Title" );

        SearchElement<UIButton>( BUTTON_NEXT ).gameObject.SetActiveRecursively( false );

        this._swipeMenu = SearchElement<SwipeMenu> (SWIPE_MENU);
        this._swipeGrid = SearchElement<UIGrid> (SWIPE_GRID);

        base.Build ();
    }

    public override void Clear()
    {
        this._focusedIndex = -1;
        this._songs = new List<iTunesSong>();

        if(_swipeMenu != null){
            // Puts the menu back at its starting offset before the items are rebuilt.
            _swipeMenu.transform.localPosition = new Vector3(0, 200, 0);
            _swipeMenu.Reset();
        }

        if (_swipeGrid != null) {
            // Listeners are removed before each item is destroyed, so no handler stays bound to a
            // destroyed object. Inactive items are included, as in EnableInput.
            foreach(var track in _swipeGrid.GetComponentsInChildren<SelectTrackMenuItem>(true)){
                RemoveInteractionElementListener(track.gameObject, OnClickTrack);
                Destroy(track.gameObject);
            }
        }

        base.Clear ();
    }

    /// <summary>
    /// pIndex becomes the item's index, which OnClickTrack uses into _songs, so tracks must be
    /// added in order starting at 0 for both to line up.
    /// </summary>
    public void addTrack(iTunesSong pSong, int pIndex){
        GameObject obj = Instantiate( Resources.Load("GUI/Select Track Menu Item Template"), Vector3.zero, Quaternion.identity ) as GameObject;
        UILabel label = obj.GetComponentInChildren<UILabel> ();
        SelectTrackMenuItem menuItem = obj.GetComponent<SelectTrackMenuItem> ();

        menuItem.index = pIndex;

        obj.name = "Item-" + pIndex;
        obj.transform.parent = _swipeGrid.gameObject.transform;
        obj.transform.localScale = Vector3.one;

        label.text = pSong.Title.ToUpper ();
        // Scales the label up after the item is parented with unit scale.
        label.transform.localScale = Vector3.one * 80;

        _songs.Add (pSong);
        _needsReposition = true;
    }

    protected override void UpdateScreen(){
        if(_needsReposition){
            _swipeGrid.Reposition ();
            _swipeGrid.repositionNow = true;
            _needsReposition = false;
        }
    }

    /// <summary>
    /// Repositions immediately and clears any highlight, which also hides the Next button.
    /// </summary>
    public void Refresh(){
        _swipeGrid.Reposition ();
        UpdateItem (null);
    }

    protected override void ShowComplete ()
    {
        base.ShowComplete ();
    }

    protected override void ShowStart ()
    {
        this.Refresh();
        if (sequenceBegin != null) {
            sequenceBegin.Play (ShowComplete);
        } else {
            ShowComplete ();
        }
    }

    protected override void HideStart ()
    {
        if (sequenceEnd != null) {
            sequenceEnd.Play (HideComplete);
        } else {
            HideComplete ();
        }
    }

    public override void EnableInput ()
    {
        base.EnableInput ();
        _swipeMenu.EnableInput ();
        AddInteractionElementListener (BUTTON_NEXT, OnClickButton);
        AddInteractionElementListener (BUTTON_PREVIOUS, OnClickButton);
        AddInteractionElementListener (BUTTON_BUY, OnClickButton);

        if (_swipeGrid != null) {
            // Passing true includes inactive items so they get listeners too, as the removal
            // loops remove them.
            foreach(var track in _swipeGrid.GetComponentsInChildren<SelectTrackMenuItem>(true)){
                AddInteractionElementListener(track.gameObject, OnClickTrack);
            }
        }


        // Re-enabling input therefore drops the visible highlight, although _focusedIndex keeps
        // its value.
        this.Refresh ();
    }

    public override void DisableInput ()
    {
        base.DisableInput ();
        _swipeMenu.DisableInput ();
        RemoveInteractionElementListener (BUTTON_NEXT, OnClickButton);
        RemoveInteractionElementListener (BUTTON_PREVIOUS, OnClickButton);
        RemoveInteractionElementListener (BUTTON_BUY, OnClickButton);

        if (_swipeGrid != null) {
            foreach(var track in _swipeGrid.GetComponentsInChildren<SelectTrackMenuItem>(true)){
                RemoveInteractionElementListener(track.gameObject, OnClickTrack);
            }
        }
    }

    private void OnClickButton(GameObject pTarget){
        switch(pTarget.name){
            case BUTTON_PREVIOUS:
                OnClickPrevious();
                break;
            case BUTTON_NEXT:
                OnClickNext();
                break;
            case BUTTON_BUY:
                OnClickBuy();
                break;
        }
    }

    private void OnClickTrack(GameObject pTarget)
    {
        SelectTrackMenuItem item = pTarget.GetComponent<SelectTrackMenuItem>();
        _focusedIndex = item.index;
        // Invoked without a null check, so OnSelectTrack must be assigned before items can be
        // clicked.
        OnSelectTrack(_songs[_focusedIndex]);
        UpdateItem(pTarget);
    }

    /// <summary>
    /// Compares by GameObject name ("Item-N"), so item names must stay unique; passing null turns
    /// every label grey.
    /// </summary>
    private void UpdateItem(GameObject pItem){

        // Without true, only active items are recoloured.
        foreach(var track in _swipeGrid.GetComponentsInChildren<SelectTrackMenuItem>()) {
            Color color = (pItem != null && track.name == pItem.name) ? _colorACTIVE : _colorLOCKED;
            UpdateLabel( track.GetComponentInChildren<UILabel>(), color);
        }

        SearchElement<UIButton>( BUTTON_NEXT ).gameObject.SetActiveRecursively( pItem != null );
    }

    private void UpdateLabel(UILabel pLabel, Color pColor){
        pLabel.color = pColor;
    }

}
