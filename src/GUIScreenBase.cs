/*
 * Base for NGUI screens that runs a show and hide life cycle and looks up child widgets by name.
 * Show and Hide flip _isShown, start a transition and call the virtual ShowStart or HideStart. A
 * subclass then calls ShowComplete, which ends the transition, enables input and raises
 * OnShowComplete, or HideComplete, which ends it, raises OnHideComplete and deactivates the
 * object. While _isInTransition is set, each frame runs UpdateTransition instead of UpdateScreen.
 * SearchElement keeps a cache of found components per name in front of a cache per type of all
 * children.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Hello;
using Hello.Collections;
using System.Linq;

/// <summary>
/// Unity adds a UIPanel when this component is added to an object that lacks one.
/// </summary>
[RequireComponent(typeof(UIPanel))]
public abstract class GUIScreenBase : MonoBehaviour
{
    /// <summary>
    /// GetComponent returns the first cached entry that is a T, so a component of a derived type
    /// cached earlier also answers a later search for its base type.
    /// </summary>
    public class SearchCache
    {
        public List<Component> component = new List<Component>();

        public T GetComponent<T> () where T : Component
        {
            for (int i = 0; i < component.Count; i++) 
            {
                if( component[i] is T )
                {
                    return component[i] as T;
                }
            }
            return null;
        }
    }

    public const string MAIN_MENU           = "MAIN MENU";
    public const string GAME_OVER           = "GAME OVER";
    public const string CURRENCY_BAR        = "CURRENCY BAR";
    public const string CURRENCY_SHOP       = "CURRENCY SHOP";
    public const string HUD                 = "HUD";
    public const string PAUSE				= "PAUSE";
    public const string UNLOCK              = "UNLOCK";
    public const string SELECT_EQUIPMENT    = "SELECT EQUIPMENT";
    public const string SELECT_LEVEL        = "SELECT LEVEL";
    public const string SELECT_TRACK        = "SELECT TRACK";
    public const string SELECT_SHIP         = "SELECT SHIP";
    public const string SAVE_ME             = "SAVE ME";

    public HelloSequence sequenceBegin;
    public HelloSequence sequenceEnd;
    public HelloSequence sequenceResume;
    public HelloSequence sequencePause;

    /// <summary>
    /// Set by TransitionBegin and cleared by TransitionEnd; Update reads it to choose which frame
    /// hook runs.
    /// </summary>
    protected bool _isInTransition;

    // Callback for changing screen to something else
    public Action<GUIScreenBase> OnShowComplete;
    public Action<GUIScreenBase> OnHideComplete;
    public Action<GUIScreenBase> OnBuildComplete;

    // Callback for enabling the current screen
    public Action OnEnableComplete;

    /// <summary>
    /// Set at the start of Show and cleared at the start of Hide, before any animation finishes, so
    /// it tracks the requested state rather than the visible one.
    /// </summary>
    private bool _isShown = false;
    public bool isShown			{ get { return _isShown; } }

    // Cache component retrieval for faster searching.
    ComponentCache _componentCache	= new ComponentCache();
	Dictionary<string, SearchCache> _searchCache = new Dictionary<string, SearchCache>();

	protected GUIScreenBase()
	{ 
	}

	public virtual void Start()
	{
        if ( sequenceEnd != null ) 
		{
			// This 'begins' screens already off the circle 
			sequenceEnd.SampleEndRecursively();
		}
	}

	public virtual void Build()
	{
        if ( OnBuildComplete != null ) OnBuildComplete( this );
	}

    public virtual void Clear() 
    {
        
    }

    public virtual void EnableInput()
    {
        // The true argument includes inactive children, so buttons under disabled objects are
        // switched as well.
        UIButton [] buttons = GetComponentsInChildren<UIButton>(true);
        foreach( UIButton button in buttons ) 
        {
            button.isEnabled = true;
        }
    }

    public virtual void DisableInput()
    {
        UIButton [] buttons = GetComponentsInChildren<UIButton>(true);
        foreach( UIButton button in buttons ) 
        {
            button.isEnabled = false;
        }
    }

	public void Show()
	{
        // A second Show while the screen is shown only logs a warning and returns, leaving the
        // running transition untouched.
        if ( _isShown ) 
        {
            D.LogWarning(gameObject.name + " already Shown" );

		    return;
        }

	    _isShown = true;
		
		TransitionBegin();
		
		ShowStart();
	}

	protected virtual void ShowStart()
	{
	}

	/// <summary>
	/// Subclasses call this when their intro ends; input is enabled only after the transition flag
	/// is cleared, and listeners of OnShowComplete run last.
	/// </summary>
	protected virtual void ShowComplete()
	{
		TransitionEnd();
        EnableInput();
		if(OnShowComplete != null) OnShowComplete(this);
	}

	public void Hide()
	{
        // Hide on a screen that is already hidden returns silently, unlike Show, which logs a
        // warning.
        if ( !_isShown ) return;
        
        _isShown = false;

        // Input is disabled before the outro starts, so no click is handled during the animation.
        DisableInput();
		TransitionBegin();
		
		// Sub-classes listen for this event to play outro animations
		HideStart();
	}
	
	protected virtual void HideStart()
	{
	}
	
	// Sub-classes call back to this method when outro animations have finished
	protected void HideComplete()
	{
		TransitionEnd();
        if( OnHideComplete != null ) OnHideComplete(this);

        // The object is deactivated last, after the OnHideComplete listeners have run.
        NGUITools.SetActive(gameObject, false);
	}

	public void Pause()
	{
        if ( sequencePause != null )
        {
            sequencePause.Play ( null );
        }
	}

	public virtual void Resume()
	{
		if (sequenceResume != null)
		{
			// Resets the resume sequence to its start before playing, so it runs from the
			// beginning each time.
			sequenceResume.SampleStartRecursively();
            sequenceResume.Play ( null );
        }
	}

	public virtual void EnableScreen()
	{
		NGUITools.SetActive(gameObject, true);
        if( OnEnableComplete != null ) OnEnableComplete();
    }

	public virtual void DisableScreen()
	{
		NGUITools.SetActive(gameObject, false);
	}

	public void Update()
	{
        if( _isInTransition )
        {
            UpdateTransition();
        }
        else
        {
            UpdateScreen();
        }	
	}

    protected virtual void UpdateScreen()
    {
    }

    protected virtual void UpdateTransition()
    {
    }

    public void AddInteractionElementListener(GameObject pGameObject, UIEventListener.VoidDelegate pDelegate)
    {
        // Assignment replaces any earlier click handler on that object.
        UIEventListener.Get(pGameObject).onClick = pDelegate;
    }

    public void AddInteractionElementListener(string pName, UIEventListener.VoidDelegate pDelegate)
    {
        GameObject go = SearchInteractionElement (pName);
        UIEventListener listener = UIEventListener.Get( go );
        listener.onClick = pDelegate;
    }

    public void RemoveInteractionElementListener(GameObject pGameObject, UIEventListener.VoidDelegate pDelegate)
    {
        // Clears onClick whatever delegate is passed, so it also removes handlers set by other
        // code.
        UIEventListener.Get(pGameObject).onClick = null;
    }

    public void RemoveInteractionElementListener(string pName, UIEventListener.VoidDelegate pDelegate)
    {
        GameObject go = SearchInteractionElement (pName);
        UIEventListener listener = UIEventListener.Get (go);
        listener.onClick = null;
    }

    public GameObject SearchInteractionElement( string pName )
    {
        // Passes true to suppress SearchElement's own error log, since a miss is logged here
        // instead.
        Transform transform = SearchElement<Transform>( pName, true );
        if ( transform == null ) 
        {
            Debug.LogError("NO ELEMENT NAMED " + pName ); 
            return null;
        }
        else
        {
            return transform.gameObject;
        }
    }

    // This method will perform our new pseudo 'FindChild' by searching against a cached object dictionary.
    // This will also check the cached objects to see if the target has been cached, before performing a traditional search.
    // If type hasn't been cached at all, it will cache the type retrieved from this search, allowing for future searches of
    // the same type to find faster.
    public T SearchElement<T>( string pName, bool pUnsafeSearch = false ) where T : Component
    {
        SearchCache searchCache;
        // A name gets a cache entry on its first lookup even if nothing is found; a miss is not
        // remembered, so the next call scans again.
        if (!_searchCache.TryGetValue(pName, out searchCache))
        {
            _searchCache.Add(pName, searchCache = new SearchCache());
        }

        T component = searchCache.GetComponent<T>();
        if (component == null)
        {
            // have we cached this type?
            if( !_componentCache.HasType<T>() )
            {
                // The type cache is filled from all children, inactive ones included, only when
                // ComponentCache reports no entry for T.
                _componentCache.CreateCache( GetComponentsInChildren<T>(true) );
            }

            // can't find it in search cache, search in children for it

            T[] searchResult = _componentCache.GetCache<T>();
            for( int i = 0; i < searchResult.Length; i++ )
            {
                // Matches the object name exactly; if two children named "Button" both hold a
                // UIButton, the one earlier in the cached array is returned and cached.
                if( searchResult[i].transform.name == pName )
                {
                    // found our object
                    component = searchResult[i];
                    searchCache.component.Add( component );
                    break;
                }
            }
        }

        if( !pUnsafeSearch && component == null )
        {
            D.LogError( "COULD NOT FIND " + pName + " of type " + typeof(T).Name );
        }

        return component;
    }

    public T SelectElement<T>( string pPath ) where T : Component
    {
        // Uncached lookup by a slash-separated path relative to this transform, unlike
        // SearchElement, which matches a single name anywhere below.
        return transform.Find(pPath).GetComponent<T>();
    }

    public virtual void TransitionBegin()
    {
        _isInTransition = true;
    }

    public virtual void TransitionEnd()
    {
        _isInTransition = false;
    }
    
    protected string GlobalizedString(string pPhrase)
    {
        return Globalizer.GetLocalizedPhrase(pPhrase);
    }
    
    protected int GlobalizedInt(string pPhrase)
    {
        // Convert.ToInt32 throws on text that is not a number or falls outside the int range.
        return Convert.ToInt32(Globalizer.GetLocalizedPhrase(pPhrase));
    }
}
