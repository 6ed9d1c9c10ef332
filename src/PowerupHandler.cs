/*
 * Runs timed powerups through one animation helper and records each active power's type with the
 * timer ID that ends it. That record lets powers be checked, paused, ended one by one or ended all
 * together. Update must be called each frame for the timers to advance. Invulnerability runs on
 * the same timers but is not recorded as an active power.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PowerupHandler {
	private EasyAnimate _animate = new EasyAnimate(null);

	private List<Tuple<InventoryItem.Type, string>> activePowers = new List<Tuple<InventoryItem.Type, string>>();

	public float speedBoost = 0;

	public float scoreMultiplier = 1;
	public bool invurnable;

	public bool isAnyPowerActive() {
		return this.activePowers.Count > 0;
	}

	static InventoryItem.Type _searchType;

	private static Predicate<Tuple<InventoryItem.Type, string>> fintTypePredicate = p => p.First == _searchType;

	public bool IsPowerActive(InventoryItem.Type pType) {
		// The type is passed through a static field so that one cached predicate can be reused;
		// the search reads the field at call time.
		_searchType = pType;
		return activePowers.FindIndex(fintTypePredicate) > -1; 
	}

	public void PausePowerups() {
		_animate.PauseAll();
	}

	public void Unpause()
	{
		_animate.UnpauseAll();
	}

	public void ActivatePower(InventoryItem pItem, Action pOnComplete) {
		pItem.OnBegin(pItem, this);

		string animID = _animate.Timeout(pItem.duration, () => {
			pItem.OnComplete(pItem, this);
			// Removes every record of this type, so if one type was activated twice, both records
			// go when the first timer ends.
			activePowers.RemoveAll(p => p.First == pItem.itmType);
			pOnComplete();
		});

		activePowers.Add(Tuple.Create<InventoryItem.Type, string>(pItem.itmType, animID));
	}

	public void ActivateInvulnerability(float pTimeout, Action pOnComplete) {
		invurnable = true;

		this._animate.Timeout(pTimeout, () => {
			invurnable = false;
			pOnComplete();
		});
	}

	public void Update() {
		this._animate.Update();
	}

	public void CompleteAll() {
		// The list is emptied first, so any completion callbacks the helper runs afterwards have
		// nothing left to remove.
		this.activePowers.Clear();
		this._animate.CompleteAll();
	}

	public void CompletePower(InventoryItem.Type pType) {
		string id = activePowers.Find(p => p.First == pType).Second;
		// Ends the first recorded timer for this type through the helper.
		this._animate.Complete(id);
	}
}
