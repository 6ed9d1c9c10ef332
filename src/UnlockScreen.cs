/*
 * Confirmation dialog for unlocking with credits: Confirm or Broke fills the title and message,
 * and OK and Cancel clicks are passed to OnClickOK and OnClickCancel. Show and hide play their
 * optional sequences and complete straight away when no sequence is set.
 */
using UnityEngine;
using System;

public class UnlockScreen : GUIScreenBase
{
    private const string
        BUTTON_OK = "Button-OK",
        BUTTON_CANCEL = "Button-Cancel",
        LABEL_INFO = "Label-Info",
        LABEL_TITLE = "Label-Title"
    ;

    public System.Action
        OnClickCancel,
        OnClickOK
    ;

    /// <summary>
    /// Sets no label text; Confirm or Broke must be called to fill the dialog.
    /// </summary>
    public override void Build()
    {
        base.Build();
    }

    protected override void ShowStart()
    {
        if (this.sequenceBegin != null)
        {
            this.sequenceBegin.Play(this.ShowComplete);
        }
        else
        {
            this.ShowComplete();
        }
    }

    protected override void HideStart()
    {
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
        // Both callbacks are invoked without null checks, so they must be assigned before input is
        // enabled.
        AddInteractionElementListener(BUTTON_OK, this.OnClickButton);
        AddInteractionElementListener(BUTTON_CANCEL, this.OnClickButton);
    }

    public override void DisableInput()
    {
        base.DisableInput();

        RemoveInteractionElementListener(BUTTON_OK, this.OnClickButton);
        RemoveInteractionElementListener(BUTTON_CANCEL, this.OnClickButton);
    }

    private void OnClickButton( GameObject pTarget ){
        switch(pTarget.name){
        case BUTTON_OK:
            OnClickOK();
            break;
        case BUTTON_CANCEL:
            OnClickCancel();
            break;
        }
    }

    public void Confirm(int pCreds){
        this.SearchElement<UILabel>(LABEL_TITLE).text = this.GlobalizedString("Unlock-Title");
        // Amount first, then the localized text, for example 500 becomes "500" plus the confirm
        // string.
        this.SearchElement<UILabel>(LABEL_INFO).text = pCreds.ToString("N0") + this.GlobalizedString("Unlock-Confirm");
    }

    /// <summary>
    /// Shows the shared title with the localized not-enough-credits message; the amount does not
    /// appear in the text.
    /// </summary>
    public void Broke(int pCreds){
        this.SearchElement<UILabel>(LABEL_TITLE).text = this.GlobalizedString("Unlock-Title");
        this.SearchElement<UILabel>(LABEL_INFO).text = this.GlobalizedString("Unlock-Broke");
    }
}
