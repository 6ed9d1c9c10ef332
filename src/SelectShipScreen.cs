/*
 * Ship selection screen: callers fill it through AddShip and Unlock, and focusing a swipe-menu
 * item redraws the name, multiplier, slot icons and purchase controls for that ship. Button clicks
 * and item selection are passed out through the OnClickPrevious, OnClickBuy, OnClickRestore and
 * OnSelectShip callbacks, always carrying the ShipInfo from _ships. Listeners are attached in
 * EnableInput and detached in DisableInput, so these calls must come in pairs.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectShipScreen : GUIScreenBase {

    // Elements

    private const string
        SWIPE_MENU = "Swipe-Menu",
        BUTTON_PREVIOUS = "Button-Previous",
        BUTTON_BUY_CREDS = "Button-Buy-Creds",
        BUTTON_BUY_TIER = "Button-Buy-Tier",
        BUTTON_RESTORE = "Button-Restore",
        LABEL_TITLE = "Label-Title",
        LABEL_SHIP = "Label-Ship",
        LABEL_SLOTS = "Label-Slots",
        LABEL_SCORE = "Label-Score",
        LABEL_SCORE_VALUE = "Label-Score-Value",
        LABEL_SHIP_INFO_1 = "Label-Ship-Info-1",
        LABEL_SHIP_INFO_2 = "Label-Ship-Info-2",
        LABEL_SHIP_INFO_3 = "Label-Ship-Info-3",
        BUTTON_BUY_CREDS_LABEL = "Button-Buy-Creds-Label",
        BUTTON_BUY_TIER_LABEL = "Button-Buy-Tier-Label",
        LINE_3 = "Dotted-Line-3"
    ;

    // Callbacks

    public System.Action
        OnClickPrevious
    ;

    /// <summary>
    /// OnClickBuy and OnClickRestore are invoked without null checks, so they must be assigned
    /// before input is enabled and before the show completes.
    /// </summary>
    public System.Action<ShipInfo>
        OnClickBuy
        , OnClickRestore
        , OnSelectShip
    ;

    // Properties

    private SwipeMenu _swipeMenu;

    private Ship3DCamera _ship3dCamera;

    /// <summary>
    /// List position must match each SwipeMenuItem.index, because item indices are used directly as
    /// list indices.
    /// </summary>
    private List<ShipInfo> _ships = new List<ShipInfo>();

    /// <summary>
    /// Yellowish tint for unlocked ships and grey for locked ones; the labels and slot icons use
    /// them.
    /// </summary>
    private Color
        _colorACTIVE = new Color(0.98039216f, 0.95686275f, 0.3254902f)
        , _colorLOCKED = new Color(0.7490196f, 0.7490196f, 0.7490196f)
    ;

    /// <summary>
    /// Starts at 0, so Refresh shows the first ship until a swipe item gains focus.
    /// </summary>
    private int _focusedIndex;

    // Public methods
    //-----------------------------------

    public SelectShipScreen(){}


    public override void Build()
    {
        base.Build();

        this.SearchElement<UILabel>(LABEL_TITLE).text = this.GlobalizedString("Select-Ship-Title");
        this.SearchElement<UILabel>(LABEL_SLOTS).text = this.GlobalizedString("Select-Ship-Slots");
        this.SearchElement<UILabel>(LABEL_SCORE).text = this.GlobalizedString("Select-Ship-Multiplier");
        this.SearchElement<UILabel>(LABEL_SHIP_INFO_1).text = this.GlobalizedString("Select-Ship-Unlock-Description");
        this.SearchElement<UILabel>(LABEL_SHIP_INFO_2).text = this.GlobalizedString("Select-Ship-Restore-Description");
        this.SearchElement<UILabel>(LABEL_SHIP_INFO_3).text = this.GlobalizedString("Select-Ship-Restore-Description-Extra");
        this.SearchElement<UILabel>(LABEL_SHIP).text = string.Empty;
        this.SearchElement<UILabel>(LABEL_SCORE_VALUE).text = string.Empty;

        // The info labels, buy and restore buttons and divider start hidden, and
        // UpdateContentByIndex turns them on per ship.
        SearchElement<UILabel>(LABEL_SHIP_INFO_1).gameObject.SetActiveRecursively(false);
        SearchElement<UILabel>(LABEL_SHIP_INFO_2).gameObject.SetActiveRecursively(false);
        SearchElement<UILabel>(LABEL_SHIP_INFO_3).gameObject.SetActiveRecursively(false);

        SearchElement<UIButton>(BUTTON_BUY_CREDS).gameObject.SetActiveRecursively(false);
        SearchElement<UIButton>(BUTTON_BUY_TIER).gameObject.SetActiveRecursively(false);
        SearchElement<UIButton>(BUTTON_RESTORE).gameObject.SetActiveRecursively(false);
        SearchElement<UISprite>(LINE_3).gameObject.SetActiveRecursively(false);

        // Four slot sprites, named Slot-1 to Slot-4, which UpdateSlots shows according to
        // slotCount.
        for (var i = 1; i < 5; i++) {
            SearchElement<UISprite>("Slot-" + i).enabled = false;
        }


        this._swipeMenu = SearchElement<SwipeMenu>(SWIPE_MENU);
        GetComponentInChildren<Camera>().enabled = false;
    }

    /// <summary>
    /// Resets unlocked on the old ShipInfo objects before dropping the list, so a caller holding
    /// them sees them locked; Unlock must be called again after the ships are re-added.
    /// </summary>
    public override void Clear()
    {
        this._ships.ForEach(p=>p.unlocked = false);
        this._ships = new List<ShipInfo>();
        base.Clear();
    }

    public void AddShip(ShipInfo pShip)
    {
        this._ships.Add(pShip);
    }

    public void Unlock(int pIndex)
    {
        // Matches on ShipInfo.index, not list position; an unknown index does nothing.
        ShipInfo shipInfo = this._ships.Find((ShipInfo n) => n.index == pIndex);
        if (shipInfo != null)
        {
            shipInfo.unlocked = true;
        }
    }

    public void Refresh()
    {
        if (this._focusedIndex < 0)
        {
            return;
        }
        this.UpdateContentByIndex(this._focusedIndex);
    }

    /// <summary>
    /// Fills the labels before the intro animation; items are Reset here and then Shown in
    /// ShowComplete, with or without a sequence.
    /// </summary>
    protected override void ShowStart()
    {
        this.Refresh();
        SwipeMenuItem[] componentsInChildren = this._swipeMenu.GetComponentInChildren<UIGrid>().GetComponentsInChildren<SwipeMenuItem>();
        for (int i = 0; i < componentsInChildren.Length; i++)
        {
            componentsInChildren[i].Reset();
        }
        if (this.sequenceBegin != null)
        {
            this.sequenceBegin.Play(this.ShowComplete);
        }
        else
        {
            this.ShowComplete();
        }
    }

    protected override void ShowComplete()
    {
        base.ShowComplete();
        SwipeMenuItem[] componentsInChildren = this._swipeMenu.GetComponentInChildren<UIGrid>().GetComponentsInChildren<SwipeMenuItem>();
        for (int i = 0; i < componentsInChildren.Length; i++)
        {
            componentsInChildren[i].Show();
        }
        // Fires the restore callback for the last ship each time the screen finishes showing, so
        // _ships must hold at least one ship or indexing throws.
        OnClickRestore(_ships[_ships.Count-1]);
    }

    protected override void HideStart()
    {
        SwipeMenuItem[] componentsInChildren = this._swipeMenu.GetComponentInChildren<UIGrid>().GetComponentsInChildren<SwipeMenuItem>();
        for (int i = 0; i < componentsInChildren.Length; i++)
        {
            componentsInChildren[i].Hide();
        }
        if (this.sequenceEnd != null)
        {
            this.sequenceEnd.Play(this.HideComplete);
        }
        else
        {
            this.HideComplete();
        }
    }

    public override void EnableInput()
    {
        base.EnableInput();
        // Delegate += adds a duplicate handler if EnableInput runs twice without DisableInput,
        // which would make each event fire twice.
        this._swipeMenu.OnItemSelect += this.OnItemSelect;
        this._swipeMenu.OnItemFocus += this.OnItemFocus;
        this._swipeMenu.EnableInput();
        AddInteractionElementListener(BUTTON_PREVIOUS, this.OnClickButton);
        AddInteractionElementListener(BUTTON_BUY_CREDS, this.OnClickButton);
        AddInteractionElementListener(BUTTON_BUY_TIER, this.OnClickButton);
        AddInteractionElementListener(BUTTON_RESTORE, this.OnClickButton);
    }

    public override void DisableInput()
    {
        base.DisableInput();
        this._swipeMenu.OnItemSelect -= this.OnItemSelect;
        this._swipeMenu.OnItemFocus -= this.OnItemFocus;
        this._swipeMenu.DisableInput();
        RemoveInteractionElementListener(BUTTON_PREVIOUS, this.OnClickButton);
        RemoveInteractionElementListener(BUTTON_BUY_CREDS, this.OnClickButton);
        RemoveInteractionElementListener(BUTTON_BUY_TIER, this.OnClickButton);
        RemoveInteractionElementListener(BUTTON_RESTORE, this.OnClickButton);
    }


    private void OnClickButton(GameObject pTarget)
    {
        switch (pTarget.name)
        {
            case BUTTON_PREVIOUS:
                OnClickPrevious();
                break;
            // Both buy buttons raise the same callback, and the receiver decides by the ship which
            // purchase path to use.
            case BUTTON_BUY_TIER:
            case BUTTON_BUY_CREDS:
                OnClickBuy(_ships[_focusedIndex]);
                break;
            case BUTTON_RESTORE:
                OnClickRestore(_ships[_focusedIndex]);
                break;
        }
    }

    private void OnItemSelect(SwipeMenuItem pItem)
    {
        if(OnSelectShip != null)
            OnSelectShip(_ships[pItem.index]);
    }

    private void OnItemFocus(SwipeMenuItem pItem)
    {
        _focusedIndex = pItem.index;
        // Focusing an item only redraws the panel; selecting it is handled separately by
        // OnItemSelect.
        UpdateContentByIndex(pItem.index);
    }

    /// <summary>
    /// Redraws the shared detail panel for the ship at list position pIndex; an out-of-range index
    /// throws.
    /// </summary>
    private void UpdateContentByIndex(int pIndex)
    {
        ShipInfo ship = _ships[pIndex];
        Color color = (ship.unlocked) ? _colorACTIVE : _colorLOCKED;

        SetLabel(this.SearchElement<UILabel>(LABEL_SHIP), ship.title.ToString().ToUpper(), color);
        // Two decimals, for example a scoreMultiplier of 1.5 shows as "X1.50".
        SetLabel(this.SearchElement<UILabel>(LABEL_SCORE_VALUE), "X" + ship.scoreMultiplier.ToString("0.00"), color);
        SetLabel(this.SearchElement<UILabel>(LABEL_SLOTS), this.GlobalizedString("Select-Ship-Slots"), color);
        SetLabel(this.SearchElement<UILabel>(LABEL_SCORE), this.GlobalizedString("Select-Ship-Multiplier"), color);

        // Unlocked ships show no purchase controls or unlock text.
        if(ship.unlocked){
            SearchElement<UIButton>(BUTTON_BUY_CREDS).gameObject.SetActiveRecursively(false);
            SearchElement<UIButton>(BUTTON_BUY_TIER).gameObject.SetActiveRecursively(false);
            SearchElement<UIButton>(BUTTON_RESTORE).gameObject.SetActiveRecursively(false);
            SearchElement<UISprite>(LINE_3).gameObject.SetActiveRecursively(false);

            SearchElement<UILabel>(LABEL_SHIP_INFO_1).gameObject.SetActiveRecursively(false);
            SearchElement<UILabel>(LABEL_SHIP_INFO_2).gameObject.SetActiveRecursively(false);
            SearchElement<UILabel>(LABEL_SHIP_INFO_3).gameObject.SetActiveRecursively(false);
        }else{
            SearchElement<UISprite>(LINE_3).gameObject.SetActiveRecursively(true);

            // A non-empty IAPCost selects the store path, with tier and restore buttons and all
            // three info lines; otherwise the credits button shows ship.cost and only the first
            // info line.
            if(ship.IAPCost != string.Empty){
                SearchElement<UIButton>(BUTTON_BUY_CREDS).gameObject.SetActiveRecursively(false);
                SearchElement<UIButton>(BUTTON_BUY_TIER).gameObject.SetActiveRecursively(true);
                SearchElement<UIButton>(BUTTON_RESTORE).gameObject.SetActiveRecursively(true);
                SearchElement<UILabel>(LABEL_SHIP_INFO_1).gameObject.SetActiveRecursively(true);
                SearchElement<UILabel>(LABEL_SHIP_INFO_2).gameObject.SetActiveRecursively(true);
                SearchElement<UILabel>(LABEL_SHIP_INFO_3).gameObject.SetActiveRecursively(true);

                this.SearchElement<UILabel> (BUTTON_BUY_TIER_LABEL).text = ship.IAPCost;

                AlignTextWithButton(SearchElement<UILabel>(LABEL_SHIP_INFO_1).transform, SearchElement<UIButton>(BUTTON_BUY_TIER).transform);
                AlignTextWithButton(SearchElement<UILabel>(LABEL_SHIP_INFO_2).transform, SearchElement<UIButton>(BUTTON_RESTORE).transform);
            }else{
                SearchElement<UIButton>(BUTTON_BUY_CREDS).gameObject.SetActiveRecursively(true);
                SearchElement<UIButton>(BUTTON_BUY_TIER).gameObject.SetActiveRecursively(false);
                SearchElement<UIButton>(BUTTON_RESTORE).gameObject.SetActiveRecursively(false);
                SearchElement<UILabel>(LABEL_SHIP_INFO_1).gameObject.SetActiveRecursively(true);
                SearchElement<UILabel>(LABEL_SHIP_INFO_2).gameObject.SetActiveRecursively(false);
                SearchElement<UILabel>(LABEL_SHIP_INFO_3).gameObject.SetActiveRecursively(false);

                // "N0" groups the digits as the current culture does, so a cost of 1500 shows as
                // "1,500" on an en-US device.
                this.SearchElement<UILabel>(BUTTON_BUY_CREDS_LABEL).text = ship.cost.ToString("N0");

                AlignTextWithButton(SearchElement<UILabel>(LABEL_SHIP_INFO_1).transform, SearchElement<UIButton>(BUTTON_BUY_CREDS).transform);
            }


        }

        UpdateSlots(ship.slotCount, color);
    }

    /// <summary>
    /// Copies only x, so the text lines up under its button while keeping its own y and z.
    /// </summary>
    private void AlignTextWithButton(Transform pText, Transform pButton){
        var pos = pText.localPosition;
        pos.x = pButton.localPosition.x;
        pText.localPosition = pos;
    }

    private void SetLabel(UILabel pLabel, string pText, Color pColor)
    {
        pLabel.text = pText;
        pLabel.color = pColor;
    }

    /// <summary>
    /// Slot i is shown when pSlots &gt;= i; for slotCount 2, Slot-1 and Slot-2 are visible and 3
    /// and 4 are hidden, and any value of 4 or more shows all four.
    /// </summary>
    private void UpdateSlots(int pSlots, Color c)
    {
        for (var i = 1; i < 5; i++) {
            this.SearchElement<UISprite>("Slot-" + i).color = c;
            SearchElement<UISprite>("Slot-" + i).enabled = pSlots >= i;
        }
    }
}
