/*
 * Holds one player's run state (score, chain, lap, hp, powerups) and an inventory array sized by
 * the current ship's slot count. ResetRun resets the run counters but keeps the inventory.
 * Assigning a new ship rebuilds the inventory, so held items are dropped.
 */
using UnityEngine;

public class GameSessionInfo
{
	public int chain;
	public int nextChain;
	public LevelInfo level;
	public int score;
	public int hp;
	public int hpCounter;
	public int lap;
	public PowerupHandler powerupHandler;
	public InventoryItem[] inventory = new InventoryItem[0];
	public InventoryItem nextChainItem;

	private ShipInfo _ship;
	
	public GameSessionInfo()
	{
		_ship = new ShipInfo();
		level = new LevelInfo();
		inventory = new InventoryItem[_ship.slotCount].Map((p) => { return null; });

		ResetRun();
	}

	public void ResetRun()
	{
		lap = 0;
		hpCounter = 0;
		score = 0;
		chain = 0;
		hp = 2;
		powerupHandler = new PowerupHandler();

		nextChainItem = null;
	}

	public float GetMultiplier()
	{
		float puM = 1f;
		if (powerupHandler != null)
		{
			puM = powerupHandler.scoreMultiplier;
		}

		float cM = 1f + (chain / 10.0f);


		float sM = ship.scoreMultiplier;
		
		// The floor of 1 keeps a negative lap from shrinking the multiplier.
		float lapM = Mathf.Max(1, 1 + lap);

		// Rounds to one decimal, e.g. lap 1, chain 5, ship 1, powerup 1 gives 2 × 1.5 = 3.0.
		return Mathf.Round(lapM * sM * cM * 10f * puM)/10f;
	}

	public InventoryItem UseItem(InventoryItem.Type pType)
	{
		// Takes the first slot holding that type and empties it; returns null when none matches.
		int selectedSlot = inventory.IndexOf((p) => { return p != null && p.itmType == pType; });
		if (selectedSlot == -1)
		{
			D.Log("NO ITEM IN INVENTORY "+pType);

			return null;
		}

		InventoryItem i = inventory[selectedSlot];
		inventory[selectedSlot] = null;

		return i;
	}

	public int freeInventorySlots
	{
		get { return inventory.Count((p)=> { return p == null; }); }
	}

	public int GetEmptyInventorySlot()
	{
		return inventory.IndexOf((p) => { return p == null; });
	}

	public int GetInventoryCost()
	{
		int iCost = 0;
		for (int i = 0; i < inventory.Length; i++)
		{
			if (inventory[i] != null) { iCost += inventory[i].cost; }
		}

		return iCost;
	}

	public void ClearInventory()
	{
		for (int i = 0; i < inventory.Length; i++)
		{
			inventory[i] = null;
		}
	}

	public ShipInfo ship
	{
		get
		{
			return _ship;
		}

		set
		{
			_ship = value;
			inventory = new InventoryItem[_ship.slotCount].Map((p) => { return null; });
		}
	}

	public int creditsEarned
	{
		// Integer division: a score of 499 earns 1 credit.
		get { return ((score > 0) ? score / 250 : 0); }
	}

}
