/*
 * Drives the in-game heads-up display through child elements found by name with SearchElement.
 * Build caches the multiplier and inventory elements once. Reset rebuilds the five combo markers,
 * hides the center label and arms the chains-left tween callback, so Reset must run before the
 * combo, chains-left and center-message calls. SetStats only records a target score, and each
 * UpdateScreen call moves the shown score toward it and advances the combo markers and the shared
 * EasyAnimate. Changes to the chain, chains-left and multiplier values trigger scale pulses, and
 * center messages fade in, hold and fade out.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class HUD : GUIScreenBase
{
	private const string CHAIN_ITEM_COUNTER = "Chains Left";
	private const string CHAIN_COUNTER = "Chain Value";
	private const string INVENTORY_HOLDER = "InventoryHolder";
	private const string TUTORIAL_LABEL = "Label-Tutorial";
	private const string TUTORIAL_SPRITE = "Sprite-Tutorial";
	private const string MULTIPLIER_LABEL = "Label-Multiplier";
	private const string MULTIPLIER_HOLDER = "Multiplier";
	private const string MULTIPLIER_SYMBOL = "Symbol-Multiplier";
	
	public System.Action OnPause;
	public Menu3DSlotList playerInventory;

	private ComboItems _comboItemHandler;
	private UISprite[] comboList;
	private List<Transform> _combos;
	
	private int _slotCount = 0;
	
	private UILabel _tutorialLabel;
	private UILabel _multiplierLabel;
	private Transform _multiplierHolder;
	private UISprite _multiplierSymbol;

	private bool _init;
	private Transform _inventoryHolder;
	private UILabel _chainsLeft;
	private UITweener _tweenScale;
	private UITweener.OnFinished _OnChainLeftUpdateEffect;
	/// <summary>
	/// Starts at -1, so a first chain of 0 or more counts as a rise in SetStats.
	/// </summary>
	private int _cachedChain = -1;
	private EasyAnimate _animate = new EasyAnimate(null);
	/// <summary>
	/// Vertical offsets for combo markers by index; CreateComboItem reads _pos[pIndex], so indexes
	/// 0 to 4 are valid and Reset uses all five.
	/// </summary>
	private int[] _pos = new int[] { 0, 170, 265, 360, 1200 };
	/// <summary>
	/// Starts far below any expected multiplier, so the first SetLapMultiplier call always differs
	/// and writes the label; for any value of -999 or more it also plays the pop.
	/// </summary>
	private float _cachedMultiplier = -1000f;
	public HUD() : base() {}
	
	public override void Build()
	{
		// Guarded by _init so the start location is captured only once, and every CreateInventory
		// call offsets from that same base instead of adding up shifts.
		if( !_init ) {
			_multiplierSymbol = SearchElement<UISprite>(MULTIPLIER_SYMBOL);
			_multiplierHolder = SearchElement<Transform>(MULTIPLIER_HOLDER);
			_multiplierLabel = SearchElement<UILabel>(MULTIPLIER_LABEL);
			_inventoryHolder = SearchElement<Transform>(INVENTORY_HOLDER);
			_inventoryStartLocation = _inventoryHolder.localPosition;
			_init = true;
		}
		base.Build();
	}
	
	private Vector3 _inventoryStartLocation;
	
	public void CreateInventory(int pSlotCount, Action<Menu3DItemSlot> pOnClick)
	{
		playerInventory = new Menu3DSlotList(pSlotCount, pOnClick, _inventoryHolder, Vector3.right * 210);
		
		// Slots are 210 apart, so the holder moves left by half the row width minus 20 from its
		// start; with 3 slots it moves (2*210)*0.5-20 = 190 units left.
		_inventoryHolder.localPosition = _inventoryStartLocation - Vector3.right * ( ( (pSlotCount - 1) * 210 ) * 0.5f - 20);
	}
	
	private Transform CreateComboItem(int pIndex)
	{
		GameObject go = UnityEngine.Object.Instantiate( Resources.Load("GUI/HUD/Combo Item"), Vector3.zero, Quaternion.identity) as GameObject;
		go.transform.parent = SearchElement<Transform>("Combo-Items");
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = new Vector3(0, _pos[pIndex], 0);
		return go.transform;
	}
	
	private Transform CreateSlot(int pIndex, float pItems)
	{
		GameObject go = UnityEngine.Object.Instantiate( Resources.Load("GUI/HUD/GUI Slot"), Vector3.zero, Quaternion.identity) as GameObject;
		go.transform.parent = SearchElement<Transform>("Slots");
		go.transform.localScale = Vector3.one;
		// Centers the row on x 0: with 3 items the offset is 180, giving x positions -180, 0 and
		// 180.
		float offset = (pItems - 1) * 180 / 2;
		go.transform.localPosition = new Vector3(pIndex * 180 - offset, 0, 0);
		return go.transform;
	}
	
	public void Reset()
	{
		Debug.Log("HUD RESET!");
		// Disposes the previous handler before a new one replaces it.
		if( _comboItemHandler != null ) _comboItemHandler.Dispose();
		_OnChainLeftUpdateEffect = null;
		_inventoryHolder = SearchElement<Transform>(INVENTORY_HOLDER);
		_tutorialLabel = SearchElement<UILabel>(TUTORIAL_LABEL);
		_tutorialLabel.alpha = 0F;
		
		_comboItemHandler = new ComboItems();
		
		// Drops pending animations, such as a multiplier pop started before the reset.
		_animate.Clear();

		for (int i = 0; i < 5; i++)
		{
			_comboItemHandler.Add( new ComboItem(CreateComboItem(i)) );
		}
		
		// ChainLeftUpdateEffect assigns this delegate to each tween's onFinished, so the settle
		// step after UpdateNextChain depends on Reset having run.
		_OnChainLeftUpdateEffect = new UITweener.OnFinished(OnChainLeftUpdateEffect);
	}
	
	protected override void ShowStart()
	{
		if(sequenceBegin != null)
		{
			sequenceBegin.Play(
				onComplete:() =>{
					ShowComplete();
				}
			);
		}
		else
		{
			ShowComplete();
		}
	}
	
	protected override void ShowComplete()
	{
		base.ShowComplete();
	}
	
	protected override void HideStart()
	{
		if(sequenceEnd != null)
		{
			sequenceEnd.Play(
				onComplete:() =>{
					HideComplete();
				}
			);
		}
		else
		{
			HideComplete();
		}
	}
	
	private int _targetScore;
	private int _cachedScore;
	
	protected override void UpdateScreen()
	{	
		base.UpdateScreen ();
		
		// Halves the remaining gap on each call, truncating toward zero, then snaps once it is
		// within 1: a target of 100 from 0 shows 50, 75, 87, 93, 96, 98, 99, 100.
		if(_cachedScore != _targetScore) {
			int diff = Math.Abs(_targetScore - _cachedScore);
			if (diff > 1)
			{
				_cachedScore += (_targetScore - _cachedScore) / 2;
			}
			else
			{
				_cachedScore = _targetScore;
			}
			
			// A whole number, grouped as the current culture groups digits.
			SearchElement<UILabel>("Score Value").text = _cachedScore.ToString("N0");
		}
		
		if (_comboItemHandler != null)
		{
			_comboItemHandler.Update();	
		}
		
		if(_animate != null)
			_animate.Update();
	}
	
	public void ComboChainFail()
	{
		_comboItemHandler.FailChain();
	}
	
	public void ComboItemAdd(Pickup pItem)
	{
		_comboItemHandler.ItemAdd(pItem);
	}
	
	public void ComboItemSuccess(Pickup pItem)
	{
		_comboItemHandler.ItemSuccess(pItem);
	}
	
	public void ComboItemFail(Pickup pItem)
	{
		_comboItemHandler.ItemFail(pItem);
	}
	
	public bool HasComboItem(Pickup p){
		return _comboItemHandler.HasItem(p);	
	}
	
	public int ComboItemCount()
	{
		return _comboItemHandler.Count();	
	}
	
	public override void EnableInput()
	{
		base.EnableInput();
		// EnableInput and DisableInput add and remove the same handler on the pause button.
		AddInteractionElementListener("Button-Pause", OnClickButton);
	}
	
	public override void DisableInput()
	{
		base.DisableInput();
		RemoveInteractionElementListener("Button-Pause", OnClickButton);	
	}
	
	private void OnClickButton(GameObject pGameObject)
	{
		OnPause();
	}
	
	public void UpdateNextChain(int pNextChain)
	{
		if(_chainsLeft == null) {
			_chainsLeft = SearchElement<UILabel>(CHAIN_ITEM_COUNTER);
		}

		_chainsLeft.text = pNextChain.ToString();
		
		ChainLeftUpdateEffect(_chainsLeft);
	}
	
	public void SetStats(int pChain, int pScore, float pMultiplier)
	{
		_targetScore = pScore;
		
		// While the chain label is disabled, neither its text nor _cachedChain changes, so the
		// next enabled update compares against the last value that was shown.
		if(SearchElement<UILabel>(CHAIN_COUNTER).enabled) {
			SearchElement<UILabel>(CHAIN_COUNTER).text = pChain.ToString();
			
			if(pChain != _cachedChain) 
			{
				ChainUpdateEffect(SearchElement<UILabel>(CHAIN_COUNTER), pChain > _cachedChain);
				_cachedChain = pChain;
			}
		}
		
		SetLapMultiplier(pMultiplier);
	}

	public void SetLapMultiplier(float pMultiplier) {
		if(_cachedMultiplier != pMultiplier) {
			_multiplierLabel.text = pMultiplier.ToString();
				
			// Pops only on a rise of at least 1. Going from 1.5 to 2.5 plays three back-to-back
			// 0.34-second shrinks from scale 5 to 1, each started from the previous one's
			// callback, while going from 1.5 to 2 only updates the text.
			if(Math.Abs(_cachedMultiplier - pMultiplier) >= 1 && pMultiplier > _cachedMultiplier) {
				_multiplierHolder.transform.localScale = Vector3.one * 5;
				_animate.ScaleLocalTo(_multiplierHolder, Vector3.one, 0.34F, Easing.EaseOutExpo, ()=>{
					_multiplierHolder.transform.localScale = Vector3.one * 5;
					_animate.ScaleLocalTo(_multiplierHolder, Vector3.one, 0.34F, Easing.EaseOutExpo, ()=>{
						_multiplierHolder.transform.localScale = Vector3.one * 5;
						_animate.ScaleLocalTo(_multiplierHolder, Vector3.one, 0.34F, Easing.EaseOutExpo, null);
					});
				});
			}
			
			UpdateSymbolPosition(_multiplierLabel, _multiplierSymbol, 16);
			
			_cachedMultiplier = pMultiplier;
		}
	}
	
	private void UpdateSymbolPosition(UILabel pLabel, UISprite pSymbol, float pMargin)
	{
							// Sets the symbol's x to the label's x minus its scaled width minus
							// pMargin, keeping y and z; label x 0, width 40, scale 1 and margin 16
							// give -56.
							Vector3 labelLength = new Vector3(pLabel.relativeSize.x * pLabel.transform.localScale.x, 0, 0);
							pSymbol.transform.localPosition = new Vector3(pLabel.transform.localPosition.x - labelLength.x - pMargin, pSymbol.transform.localPosition.y, pSymbol.transform.localPosition.z);	
	}
	
	private void ChainUpdateEffect(UILabel pLabel, bool pPositive)
	{
		// A rise jumps the label to scale 300 almost at once, and a drop shrinks it to 60 over
		// 0.15 seconds; in both cases OnChainUpdateEffect then eases it to 120 over 0.25 seconds.
		if (pPositive)
		{
			_tweenScale = TweenScale.Begin(pLabel.gameObject, 0.01F, Vector3.one * 300);
			_tweenScale.onFinished = OnChainUpdateEffect;
		}
		else
		{
			_tweenScale = TweenScale.Begin(pLabel.gameObject, 0.15F, Vector3.one * 60);
			_tweenScale.onFinished = OnChainUpdateEffect;
		}
	}
	
	private void OnChainUpdateEffect(UITweener tween)
	{	
		TweenScale.Begin(tween.gameObject, 0.25F, Vector3.one * 120);
	}
	
	private void ChainLeftUpdateEffect(UILabel pLabel)
	{
		// Same jump-then-settle pulse as the chain label: the label jumps to 150 and
		// _OnChainLeftUpdateEffect settles it at 70.
		_tweenScale = TweenScale.Begin(pLabel.gameObject, 0.01F, Vector3.one * 150);
		_tweenScale.onFinished = _OnChainLeftUpdateEffect;
	}
	
	private void OnChainLeftUpdateEffect(UITweener tween)
	{
		TweenScale.Begin(tween.gameObject, 0.25F, Vector3.one * 70);
	}
	
	
	public void ShowTrackCompleteMessage(int pTrackNumber, float pDuration, Action pOnComplete)
	{
		// Positive track numbers fill the lap phrase's placeholder; zero or below shows the
		// tutorial phrase.
		if(pTrackNumber > 0) {
			DisplayCenterMessage(string.Format(Globalizer.GetLocalizedPhrase("Track-Message-New-Lap"), pTrackNumber.ToString()), pDuration, pOnComplete);
		} else {
			DisplayCenterMessage(Globalizer.GetLocalizedPhrase("Tutorial-Message-New-Lap"), pDuration, pOnComplete);	
		}
	}
	
	public void DisplayCenterMessage(string pString, float pDuration, Action pOnComplete)
	{	
		_tutorialLabel.alpha = 0F;
		_tutorialLabel.text = pString;
		// Fades in over 0.34 seconds, holds by tweening alpha from 1 to 1 for pDuration, then
		// fades out over 0.34 seconds.
		TweenAlpha tween = TweenAlpha.Begin(_tutorialLabel.gameObject, 0.34F, 1);
		tween.onFinished = (UITweener pOuter) => {
			TweenAlpha tw = TweenAlpha.Begin(_tutorialLabel.gameObject, pDuration, 1);
			tw.onFinished = (UITweener pInner) => {
				TweenAlpha.Begin(_tutorialLabel.gameObject, 0.34F, 0);
				// pOnComplete runs as the fade-out starts, not after it ends.
				if(pOnComplete != null) pOnComplete();
			};
		};
	}

	public bool ChainItemCounter
	{
		// Reads and sets the enabled flag of the chains-left label, which is looked up again on
		// every access.
		get { return SearchElement<UILabel>(CHAIN_ITEM_COUNTER).enabled; }
		set { SearchElement<UILabel>(CHAIN_ITEM_COUNTER).enabled = value; }
	}
}
