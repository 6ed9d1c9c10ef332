/*
 * Moves each listed Transform back to the world position it had at Initialize, plus that item's
 * offset, when the sequence routine runs.
 */
using UnityEngine;
using System;
using System.Collections;

[AddComponentMenu("Example Studio/Sequencer/Manipulators/Reset Position")]
public class ResetOriginalPositionSequence : HelloSequence
{
	public Item[] itemList;

	protected override void Initialize()
	{
		this.length = 0;
		
		foreach(Item item in this.itemList){
			item.origin = item.target.position;
		}
		
		
		base.Initialize();
	}
	
	protected override void PreSequence()
	{
		base.PreSequence();
	}
	
	protected override IEnumerator SequenceRoutine()
	{
		foreach(Item item in this.itemList){
		    // For example, origin (1,0,0) with offset (0,2,0) puts the target at (1,2,0).
		    item.target.position = item.origin+item.offset;
		}
		
		yield return null;
	}
}

[Serializable]
public class Item
{
	public Transform target;
	public Vector3 offset = Vector3.zero;
	[HideInInspector]
	public Vector3 origin = Vector3.zero;
}
