/*
 * Keeps a fixed set of ComboItem slots and feeds pickups into them in order. Add puts each item
 * into the pool and records its current position as the slot position for that index. ItemAdd
 * gives a pickup to a pooled item at once, or queues it. Update assigns at most one queued pickup
 * per call, then walks the active items in list order: ACTIVE ones move to the slot matching their
 * index, and READY ones go back to the pool. ItemSuccess, ItemFail and FailChain start the
 * feedback animations that lead to READY.
 */
using System.Collections.Generic;
using UnityEngine;

using Hello;
using Hello.Collections;

public class ComboItems {
	
	//  COMBO ITEMS IN ACTIVE/ READY STATUS
	List<ComboItem> 	guiItemsActive;
	List<ComboItem> 	guiItemPool;

	List<Pickup> 		pickupsWaitingToBeProccessed;
	
	/// <summary>
	/// Filled only by Add, one entry per item, so it always holds at least as many positions as
	/// there can be active items.
	/// </summary>
	List<Vector3>		guiItemPositions;

	bool				_isResetting;
	
	/// <summary>
	/// Snapshot of guiItemsActive so Update can remove READY items from the real list while
	/// looping.
	/// </summary>
	HelloList<ComboItem> cache = new HelloList<ComboItem>();
	
	public ComboItems()
	{
		guiItemsActive 					= new List<ComboItem>();
		guiItemPool 					= new List<ComboItem>();
		guiItemPositions  				= new List<Vector3>();
		pickupsWaitingToBeProccessed 	= new List<Pickup>();
	}
	
	public void Reset()
	{
		// Reactivates every item but then clears both lists and the positions, so items must be
		// registered again with Add before use.
		foreach(ComboItem clickable in guiItemsActive)
			clickable.Reset();
		
		foreach(ComboItem clickable in guiItemPool)
			clickable.Reset();

		guiItemsActive.Clear();
		guiItemPool.Clear();
		guiItemPositions.Clear();
		
		pickupsWaitingToBeProccessed.Clear();
	}
	
	public int Count()
	{
		return guiItemsActive.Count;
	}

	public void Dispose()
	{
		foreach(ComboItem clickable in guiItemsActive)
			clickable.Dispose();
		foreach(ComboItem clickable in guiItemPool)
			clickable.Dispose();
		
		guiItemsActive  	= null;
		guiItemPool 		= null;
		pickupsWaitingToBeProccessed = null;
		guiItemPositions = null;
	}
	
	public void Add(ComboItem pItem) 
	{
		guiItemPool.Add(pItem);
		guiItemPositions.Add(pItem.position);
	}
	
	public void ItemAdd(Pickup pItem)
	{
		// Takes a free slot now, or waits first-in first-out behind pickups already waiting.
		if(guiItemPool.Count > 0 && pickupsWaitingToBeProccessed.Count == 0) {
			ComboItem comboItem  = FetchComboItem();
			comboItem.Set(pItem);			
		}
		else
			pickupsWaitingToBeProccessed.Add(pItem);
	}
	
	private ComboItem FetchComboItem()
	{
		ComboItem comboItem  	= guiItemPool[0];
		// Taking from the front reuses pooled items in the order they were returned.
		guiItemPool.RemoveAt(0);
		
		guiItemsActive.Add( comboItem );
		return comboItem;
	}
	
	private PathObject FetchPathObjectInQue()
	{
		PathObject pathObject = pickupsWaitingToBeProccessed[0];
		pickupsWaitingToBeProccessed.RemoveAt(0);
		
		return pathObject;
	}
	
	public void ItemSuccess(PathObject pItem)
	{
		// CHANGE THE ACTION QUEUE 
		foreach(ComboItem comboItem in guiItemsActive) {
			// Matches by reference and stops at the first hit; items already in feedback have a
			// null pathObject and are skipped.
			if(comboItem.pathObject == pItem) {
				comboItem.Success();
				break;
			}
		}
	}
	
	public void ItemFail(PathObject pItem)
	{
		// CHANGE THE ACTION QUEUE 
		foreach(ComboItem comboItem in guiItemsActive) {
			if(comboItem.pathObject == pItem) {
				comboItem.Fail();
				break;
			}
		}
	}
	
	public bool HasItem(Pickup pPickup)
	{
		foreach(ComboItem comboItem in guiItemsActive) {
			if(comboItem.pathObject == pPickup)
				return true;
 		}
		
		return false;
	}
			
	public void Update()
	{
		// ASSIGN
	 	if(!_isResetting && guiItemPool.Count > 0 && pickupsWaitingToBeProccessed.Count > 0) 
		{	
			ComboItem comboItem  = FetchComboItem();
			comboItem.Set(FetchPathObjectInQue());
		}	

 		// SHIFT IN ORDER AND REMOVE INACTIVE ITEMS
		cache.Clear();
		for (int i = 0; i < guiItemsActive.Count; i++)
		{
			cache.Add(guiItemsActive[i]);
		}
		
		for (int i = 0; i < cache.size; i++)
		{
			ComboItem comboItem = cache[i];
			
			switch(comboItem.state)
			{
				case ComboItem.ComboStates.ACTIVE:
					// i counts every item in the snapshot, including ANIMATING ones. Example: with
					// [A ANIMATING, B ACTIVE], nothing is focused and B moves to slot 1. Once A
					// turns READY and is removed, B becomes index 0 and is focused in slot 0.
					if(i == 0) {
						comboItem.Focus();
					}
					else 
					{
						comboItem.UnFocus();
					}
					
					comboItem.Move( guiItemPositions[i] );
					break;
				case ComboItem.ComboStates.READY:
					// Removing from the live list shifts later items forward one slot from the
					// next frame on, while this pass still uses snapshot indexes.
					guiItemsActive.Remove(comboItem);
					guiItemPool.Add(comboItem); 
					break;
				case ComboItem.ComboStates.ANIMATING:
					break;
				default:
					break;
			}
		}
	}
	
	public void FailChain()
	{
		_isResetting = true;
		// Queued pickups are dropped here and never get a slot.
		pickupsWaitingToBeProccessed.Clear();
		
		ComboItem comboItem;
		List<ComboItem> 	guiItemsActiveCache 	= new List<ComboItem>(guiItemsActive);
		for (int i = 0; i < guiItemsActiveCache.Count; i++)
		{
			comboItem = guiItemsActiveCache[i];
			// An item already playing its success or fail feedback keeps it.
			if(comboItem.state == ComboItem.ComboStates.ACTIVE)
				comboItem.Fail();
			
		}
		
		_isResetting = false;
	}
}
