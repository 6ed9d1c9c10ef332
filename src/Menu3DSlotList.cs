/*
 * Builds a row of inventory slots from the slots under a holder. The first is cleared and kept as
 * the template, the rest destroyed. Clones are added until pSlotCount is reached. Clicks reach
 * pOnClick only for filled slots that are not animating. AddItem fills an empty slot, and Pause
 * and Unpause affect only slots that are animating.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Menu3DSlotList
{
	public Menu3DItemSlot[] allSlots = new Menu3DItemSlot[0];

	public int freeSlots { 
	
		get
		{			
			// Empty slots are those whose type is UNDEFINED.
			return allSlots.Count(p => p.currentType == InventoryItem.Type.UNDEFINED);
		}
	}

	public Menu3DSlotList(int pSlotCount, Action<Menu3DItemSlot> pOnClick, Transform pInventoryHolder, Vector3 pDirection)
	{
		Transform inventoryHolder = pInventoryHolder;
		var orgSlots = inventoryHolder.GetComponentsInChildren<Menu3DItemSlot>();
		
		D.Assert(orgSlots.Length >= 1, "there is no default slot item");
		
		orgSlots.ForEach((p, i) => 
		{										
			if(i == 0){
				p.EnableType(InventoryItem.Type.UNDEFINED);
				p.Unset();
			}else{
				UnityEngine.Object.Destroy(p.gameObject);
			}
		});
		
		var defaultSlot = orgSlots[0];
		var newSlots = new List<Menu3DItemSlot>();
		
		newSlots.Add(defaultSlot);
		
		// A pSlotCount of 0 or 1 still leaves the single template slot.
		while(newSlots.Count < pSlotCount){

			var newObj = (GameObject)UnityEngine.Object.Instantiate(defaultSlot.gameObject, Vector3.zero, Quaternion.identity);
			newObj.transform.parent = 		inventoryHolder;
			newObj.transform.localScale = 	defaultSlot.transform.localScale;		
			newObj.transform.localRotation = Quaternion.identity;
			// Each clone is offset from the template by its index: the slot at index 2 sits at the
			// template position plus 2 times pDirection.
			newObj.transform.localPosition = defaultSlot.transform.localPosition + pDirection * newSlots.Count;
			newObj.GetComponent<Menu3DItemSlot>().EnableType(InventoryItem.Type.UNDEFINED);
			
			newSlots.Add(newObj.GetComponent<Menu3DItemSlot>());
		}
		
		allSlots = newSlots.ToArray();
		
		allSlots.ForEach(pSlot => 
		{
			var query = pSlot;
			
			UIEventListener.Get(pSlot.gameObject).onClick = o => 
			{
				// Checked at click time, so slots emptied or animating after setup ignore clicks.
				if(pSlot.currentType != InventoryItem.Type.UNDEFINED && pSlot.isAnimating == false){
					
					pOnClick(query);
				}
			};
		});
	}

	public void AddItem(InventoryItem.Type pType)
	{
		allSlots.Find(p => p.currentType == InventoryItem.Type.UNDEFINED).AnimateEnable(pType, Vector3.zero);
	}

	public void Pause()
	{
		for(int i = 0; i < allSlots.Length ; i++) 
			if(allSlots[i].isAnimating) allSlots[i].PauseAnimation();	
	}

	public void Unpause()
	{
		for(int i = 0; i < allSlots.Length ; i++) 
			if(allSlots[i].isAnimating) allSlots[i].ResumeAnimation();	
	}
}
