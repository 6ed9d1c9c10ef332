/*
 * Places the target at a fixed position in PreSequence, in local space when local is set and in
 * world space otherwise. The routine then only waits one frame.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Example Studio/Sequencer/Manipulators/Set Position")]
public class SetPositionSequence : HelloSequence
{
	public Transform target;
	public bool local;
	public Vector3 position = Vector3.zero;

	protected override void PreSequence()
	{
		if(local){
			target.localPosition = position;
		}else{
			target.position = position;
		}
	}
	
	protected override IEnumerator SequenceRoutine()
	{
		yield return null;
	}
	
	protected override void PostSequence()
	{
		
	}
}
