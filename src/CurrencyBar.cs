/*
 * Shows two animated counters, creds and lives, on a GUI screen. AddCreds and AddLives raise the
 * target at once and show the pending change. After a short delay, each UpdateScreen moves the
 * shown value halfway toward the target. Each step redraws the value label, the change label and
 * the symbol position. The first SetValues call shows values at once; later calls only retarget,
 * so the counters animate. The buy button forwards clicks to OnClickCreds while input is enabled.
 */
using System;
using UnityEngine;

public class CurrencyBar : GUIScreenBase
{	
	const string BUTTON_BUY = "Button-Buy";
	/// <summary>
	/// Caps for display only: larger values show as the cap with a trailing plus, e.g.
	/// "9,999,999+".
	/// </summary>
	const int 	 CREDS_MAX = 9999999;
	const int 	 LIVES_MAX = 99;
	const string CREDS_TITLE = "Creds-Title";
	const string CREDS_VALUE = "Creds-Value";
	const string CREDS_CHANGE = "Creds-Change";
	const string CREDS_SYMBOL = "Creds-Symbol";
	const string LIVES_TITLE = "Lives-Title"; 	
	const string LIVES_VALUE = "Lives-Value";
	const string LIVES_CHANGE = "Lives-Change";
	const string LIVES_SYMBOL = "Lives-Symbol";
	
    private bool _firstUpdate = true;
    /// <summary>
    /// A fixed step, not real frame time, so a 0.4 delay lasts about 12 UpdateScreen calls whatever
    /// the frame rate.
    /// </summary>
    private float deltaTime = 1.000f / 30.000f;
	
	public bool isEnabled;

    public System.Action OnClickCreds;
	
	
	#region ValueChanger

	/// <summary>
	/// target is the value being reached, cached the value on screen (-1 until first set), change
	/// the amount still pending, delay the time left before animating.
	/// </summary>
	class ValueChanger
	{
		public int target;
		public int change;
		public int cached = -1;
		public float delay;
		
		
		public void RefreshChange (int pAmount, UILabel pLabel)
		{
			if(pAmount == 0) 
			{
				if(pLabel != null)
					pLabel.text = string.Empty;
			
				return;
			}
			
			// Negative numbers already carry their minus sign, so only positive ones get one
			// added: 5 shows "+5", -3 shows "-3".
			var signal = pAmount > 0 ? "+" : string.Empty;
			
			if(pLabel != null)	
				pLabel.text = signal  + string.Empty + pAmount;
		}

		public void RefreshValue (int pAmount, UILabel pLabelValue, UILabel pLabelChange, UISprite pSymbol, int pClampMax)
		{
			if(pLabelValue != null)
			{
				// Values above pClampMax show as the maximum with a trailing plus, e.g. 150 lives
				// with max 99 shows "99+". "N0" groups the digits as the current culture does.
				if( pAmount > pClampMax )	pLabelValue.text = Mathf.Clamp(pAmount, 0, pClampMax).ToString("N0") + "+";
				else						pLabelValue.text = pAmount.ToString("N0");
			}
			
			// Keeps the symbol 40 units right of the value label's scaled width, so it follows the
			// number as it widens; the change label sits 65 units below the value.
			if(pSymbol != null)
			{
				var relative = new Vector3(pLabelValue.relativeSize.x * pLabelValue.transform.localScale.x, 0, 0);

				pSymbol.transform.localPosition = new Vector3(
				pLabelValue.transform.localPosition.x + relative.x + 40f,
				pSymbol.transform.localPosition.y,
				pSymbol.transform.localPosition.z
				);
				
				if (pLabelChange != null)
				{
					pLabelChange.transform.localPosition  = new Vector3(
									pLabelValue.transform.localPosition.x, 
									pLabelValue.transform.localPosition.y - 65,
									pLabelChange.transform.localPosition.z);
				}
			}
		}
	}
	private ValueChanger _creds = new ValueChanger();
	private ValueChanger _lives = new ValueChanger();
	#endregion



	public override void Build ()
	{
		base.Build ();
		
        SearchElement<UILabel>(CREDS_TITLE).text = GlobalizedString("Creds");
        SearchElement<UILabel>(LIVES_TITLE).text = GlobalizedString("Lives");
	}
	
	/// <summary>
	/// Plays the opening sequence if there is one and completes the show afterwards; otherwise
	/// completes at once.
	/// </summary>
	protected override void	ShowStart ()
	{
		if(sequenceBegin != null)
		{
			sequenceBegin.Play(ShowComplete);
		}else
			ShowComplete();
	}
	
	#region Input


	public override void	EnableInput ()
	{
		base.EnableInput ();
		// Added here and removed in DisableInput, so the buy button reacts only between those
		// calls.
		AddInteractionElementListener(BUTTON_BUY, OnClickButton);		
		
	}

	public override void DisableInput ()
	{
		base.DisableInput ();
		RemoveInteractionElementListener(BUTTON_BUY, OnClickButton);
		
	}

	void OnClickButton(GameObject pTarget)
	{
		switch(pTarget.name)
		{
		case BUTTON_BUY:
			if(OnClickCreds != null) OnClickCreds();
			break;
		}
	}
	#endregion
	/// <summary>
	/// Updates the screen.
	/// </summary>
	protected override void UpdateScreen ()
	{
		UpdateScreenCreds();
		UpdateScreenLives();
	}

	void UpdateScreenCreds ()
	{
		
		if(_creds.delay > 0)
		{
			_creds.delay -= deltaTime;
			return;
		}
		if(_creds.cached != _creds.target)
		{
			// Integer halving, e.g. 0 toward 100 shows 50, 75, 87, 93, 96, 98, 99; at distance 1
			// it snaps to 100. change then holds what is left, shown in the change label.
			var distance = Math.Abs(_creds.target - _creds.cached);
			if(distance > 1)	_creds.cached += (_creds.target - _creds.cached) / 2;
			else				_creds.cached = _creds.target;
				
			_creds.change = _creds.target - _creds.cached;
			_creds.RefreshValue(_creds.cached, FindLabel(CREDS_VALUE), FindLabel(CREDS_CHANGE), FindSprite(CREDS_SYMBOL), CREDS_MAX);
			_creds.RefreshChange(_creds.change, FindLabel(CREDS_CHANGE));
		}
	}
	
	void UpdateScreenLives ()
	{
		if(_lives.delay > 0)
		{
			_lives.delay -= deltaTime;
			return;
		}
		if(_lives.cached != _lives.target)
		{
			var distance = Math.Abs(_lives.target - _lives.cached);
			if(distance > 1)	_lives.cached += (_lives.target - _lives.cached) / 2;
			else				_lives.cached = _lives.target;
				
			_lives.change = _lives.target - _lives.cached;
			_lives.RefreshValue(_lives.cached, FindLabel(LIVES_VALUE), FindLabel(LIVES_CHANGE), FindSprite(LIVES_SYMBOL), LIVES_MAX);
			_lives.RefreshChange(_lives.change, FindLabel(LIVES_CHANGE));
		}
	}
	/// <summary>
	/// Updates the transition.
	/// </summary>
	protected override void UpdateTransition ()
	{
	}

	protected override void	HideStart ()
	{
		// Plays the closing sequence before completing the hide, or completes at once when none is
		// set.
		if(sequenceEnd != null)
		{
			sequenceEnd.Play(HideComplete);
		}else
			HideComplete();
	}

	public UILabel FindLabel(string pIdentifier)
	{
		return SearchElement<UILabel>(pIdentifier);
	}

	public UISprite FindSprite(string pIdentifier)
	{
		return SearchElement<UISprite>(pIdentifier);
	}


	#region Value Changers


	/// <summary>
	/// Pending amounts add up. A nonzero total restarts the 0.4 delay and shows the total. If they
	/// cancel, e.g. +2 then -2, the label clears and the value shows target plus pAmount. target is
	/// updated last.
	/// </summary>
	public void AddLives (int pAmount)
	{
		_lives.change += pAmount;
		if(_lives.change != 0)
		{
			_lives.delay = 0.4f;
			_lives.RefreshChange(_lives.change, FindLabel(LIVES_CHANGE));
		}
		else
		{
			_lives.RefreshChange(0, FindLabel(LIVES_CHANGE));
			_lives.RefreshValue(_lives.target + pAmount, FindLabel(LIVES_VALUE), FindLabel(LIVES_CHANGE), FindSprite(LIVES_SYMBOL), LIVES_MAX);
		}
		_lives.target += pAmount;
	}

	/// <summary>
	/// Same flow as AddLives, for creds.
	/// </summary>
	public void AddCreds (int pAmount)
	{
		_creds.change += pAmount;
		if(_creds.change != 0)
		{
			_creds.delay = 0.4f;
			_creds.RefreshChange(_creds.change, FindLabel(CREDS_CHANGE));
		}
		else
		{			
			_creds.RefreshChange(0, FindLabel(CREDS_CHANGE));
			_creds.RefreshValue(_creds.target + pAmount, FindLabel(CREDS_VALUE), FindLabel(CREDS_CHANGE), FindSprite(CREDS_SYMBOL), CREDS_MAX);
		}
		_creds.target += pAmount;
	}

	/// <summary>
	/// Sets the values.
	/// </summary>
	/// <param name="pCreds">Creds.</param>
	/// <param name="pLives">Lives.</param>
	public void SetValues (int pCreds, int pLives)
	{
		// The first call snaps cached and target so nothing animates. Later calls only move target
		// and clear change, so UpdateScreen animates from the shown value.
		if(_firstUpdate)
		{
			_creds.cached = pCreds;
			_creds.target = pCreds;
			_creds.change = 0;
			
			_lives.cached = pLives;
			_lives.target = pLives;
			_lives.change = 0;
			
			_creds.RefreshValue(pCreds, FindLabel(CREDS_VALUE), FindLabel(CREDS_CHANGE), FindSprite(CREDS_SYMBOL), CREDS_MAX);
			_lives.RefreshValue(pLives, FindLabel(LIVES_VALUE), FindLabel(LIVES_CHANGE), FindSprite(LIVES_SYMBOL), LIVES_MAX);
			
			_firstUpdate = false;
			
		}else
		{
			_creds.target = pCreds;
			_creds.change = 0;
			
			_lives.target = pLives;
			_lives.change = 0;
		}
	}
	#endregion
}
