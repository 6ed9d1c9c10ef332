/*
 * Drives a purchase screen of five package slots, each bound to an IAP identifier and to a named
 * child object. UpdateProducts only stores the product list, and Refresh reads it only when Build
 * runs, so products must be supplied before Build for any slot to appear. Refresh hides every
 * slot, then either writes error texts into the title and error labels or reveals just the slots
 * whose identifier matches a store product. Clicking a slot button raises OnMakePayment with that
 * slot's identifier, and the next button raises OnHideShop. Listeners are attached in EnableInput
 * and cleared in DisableInput.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Hello.Store;

public class CurrencyShop : GUIScreenBase
{
    private const string	PACKAGE_1		= "Token Package Item 1";
    private const string	PACKAGE_2		= "Token Package Item 2";
    private const string	PACKAGE_3		= "Token Package Item 3";
    private const string	PACKAGE_4		= "Token Package Item 4";
    private const string	PACKAGE_5		= "Lives Package Item 5";
    private const string	LABEL_TITLE		= "Label-Title";
    private const string	LABEL_ERROR_TEXT= "Error-Text";
    private const string	BUTTON_NEXT		= "Button-Next";

    public Action	OnHideShop;
    public Action<string>	OnMakePayment; 

    /// <summary>
    /// Built once, on the first Refresh, and then kept; index order follows IAP_1 through IAP_5 and
    /// the five PACKAGE_ child names.
    /// </summary>
    private PackageItem[]			items;
	private List<IStoreProduct>	_products;
    public override void Build()
    {
        base.Build();
        Refresh();
    }

    private void Refresh()
    {
        if (items == null)
        {
            items = new PackageItem[5];

            items[0] = new PackageItem( IAP.IAP_1.identifier, SearchElement<Transform>(PACKAGE_1).gameObject);
            items[1] = new PackageItem( IAP.IAP_2.identifier, SearchElement<Transform>(PACKAGE_2).gameObject);
            items[2] = new PackageItem( IAP.IAP_3.identifier, SearchElement<Transform>(PACKAGE_3).gameObject);
            items[3] = new PackageItem( IAP.IAP_4.identifier, SearchElement<Transform>(PACKAGE_4).gameObject);
            items[4] = new PackageItem( IAP.IAP_5.identifier, SearchElement<Transform>(PACKAGE_5).gameObject);
        }

        if (items != null && items.Length != 0)
        {
            // Every slot is parked off screen first, so a slot with no matching product stays
            // hidden, and so does every slot in the error case.
            items.ForEach(p => p.HideAll());
        }

        // A missing connection, a null list and an empty list all lead to the same error texts;
        // the other branch does not reset these labels.
        if (!NetworkUtils.hasInternetConnection || _products == null || _products.Count == 0)
        {
            SearchElement<UILabel>(LABEL_TITLE).text = GlobalizedString("Creds-Shop-Error-Title");
            SearchElement<UILabel>(LABEL_ERROR_TEXT).text = GlobalizedString("Creds-Shop-Error-Text");
        }
        else
        {
            _products.ForEach( delegate(IStoreProduct storeProduct)
            {
                IAPItem item = IAP.Get(storeProduct.identifier);
                // Matching is by exact identifier string. A product with no slot is skipped, and
                // if two products share an identifier, the later one's texts overwrite the earlier
                // one's.
                PackageItem packageItem = items.Find(delegate(PackageItem packageSearchItem) { 
                    return packageSearchItem.identifier == storeProduct.identifier; 
                });

                if (packageItem != null )
                {
                    packageItem.ShowAll();
                    packageItem.labelTitle.text = GlobalizedString(item.identifier);
                    // The price text is uppercased and its colons become commas, so "$1:99"
                    // becomes "$1,99".
                    packageItem.labelButton.text = storeProduct.formattedPrice.ToUpper().Replace(":", ",");
                }   
            });
        }
    }
    /// <summary>
    /// Nothing is redrawn here; the list is shown on the next Refresh, which only Build runs.
    /// </summary>
    public void UpdateProducts(List<IStoreProduct> pProducts)
    {
        _products = pProducts;
    }

    protected override void ShowStart()
    {
        if (sequenceBegin != null)
        {
            sequenceBegin.Play(ShowComplete);
        }
        else
        {
            ShowComplete();
        }
    }

    protected override void HideStart()
    {
        if (sequenceEnd != null)
        {
            sequenceEnd.Play(HideComplete);
        }
        else
        {
            HideComplete();
        }
    }

    public override void EnableInput()
    {
        base.EnableInput();

        AddInteractionElementListener (BUTTON_NEXT, OnClickButton);

        if (items != null && items.Length != 0)
        {
            // The base method has already enabled every button. Listeners are assigned rather than
            // added, so calling EnableInput twice still leaves one handler per button.
            items.ForEach(p => AddInteractionElementListener(p.button.gameObject, OnClickPackage));
        }
    }

    public override void DisableInput()
    {
        base.DisableInput();

        RemoveInteractionElementListener(BUTTON_NEXT, OnClickButton);
      
        if (items != null && items.Length != 0)
        {
            items.ForEach(p => RemoveInteractionElementListener(p.button.gameObject, OnClickPackage));
        }
    }

    private void OnClickButton(GameObject pTarget)
    {
        switch (pTarget.name)
        {
            case BUTTON_NEXT:
                if (OnHideShop != null)
                {
                    OnHideShop();
                }
                break;
        }

    }

    private void OnClickPackage(GameObject pTarget)
    {
        // Finds the slot by comparing its button object with the clicked one; a click on an object
        // that belongs to no slot does nothing.
        PackageItem a_item = items.Find(delegate(PackageItem p) {return p.button.gameObject == pTarget;});
        if (a_item != null)
        {
            // The IAP_5 slot goes through BuyLives and the others through BuyCreds, but both pass
            // the identifier unchanged to OnMakePayment.
            if (a_item.identifier == IAP.IAP_5.identifier)
            {
                BuyLives(a_item.identifier);
            }
            else
            {
                BuyCreds(a_item.identifier);
            }
        }
    }

    private void BuyCreds(string pIdentifier)
    {
        OnMakePayment(pIdentifier);
    }

    private void BuyLives(string pIdentifier)
    {
        OnMakePayment(pIdentifier);
    }
}

/// <summary>
/// Holds the widgets of one slot, found through fixed child paths under its root.
/// </summary>
class PackageItem
{
    public GameObject root;
    public string identifier;

    public UILabel	labelTitle;
    public UILabel	labelButton;
    public UIButton button;
    public UISprite divider;
    public UISprite pile;

    public Vector3	origin;

    public PackageItem(string pIdentifier, GameObject pRoot)
    {
        root = pRoot;
        // The position at construction time is taken as the visible place that ShowAll returns the
        // slot to.
        origin = pRoot.transform.localPosition;
        identifier = pIdentifier;

        button = pRoot.transform.Find("Button").GetComponent<UIButton>();
        labelButton = pRoot.transform.Find("Button/Button-Label").GetComponent<UILabel>();
        labelTitle = pRoot.transform.Find("Creds-Label").GetComponent<UILabel>();
        divider = pRoot.transform.Find("Divider").GetComponent<UISprite>();

        pile = pRoot.transform.Find("Symbol").GetComponent<UISprite>();
    }

    public void ShowAll()
    {
        root.transform.localPosition = origin;
    }

    public void HideAll()
    {
        // Hides the slot by moving the root to x = -100000, with y and z set to zero, instead of
        // deactivating it, so the object stays active.
        root.transform.localPosition = Vector3.right * -100000f;
    }
}
