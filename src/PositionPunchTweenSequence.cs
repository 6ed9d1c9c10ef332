/*
 * Pushes a Transform away from its rest position along a fixed or randomized direction and back,
 * scaled by the curve. Initialize records the rest position. PreSequence resets the target to it
 * and picks the extreme offset. Tween adds the curve value times that offset, and PostSequence
 * snaps the target back to rest.
 */
using UnityEngine;

[AddComponentMenu("RenvaTra/Sequencer/Tween/Position/Position (Punch)")]
public class PositionPunchTweenSequence : TweenSequenceBase {
    /// <summary>
    /// This is the offset reached at curve value 1. PreSequence recomputes it on each play.
    /// </summary>
    private Vector3 extremePoint = Vector3.zero;
    public bool randomizeOnPlay = false;

    private Vector3 initialPosition = Vector3.zero;

    public Transform target;

    public bool local = true;
    public Vector3 direction = Vector3.zero;
    public float magnitude = 1.0f;

	#region TweenSequenceBase implementation
	
	protected override void Initialize ()
	{
		base.Initialize();

        if (this.target != null)
        {
            this.initialPosition = this.local ? this.target.localPosition : this.target.position;
        }
	}
	
	protected override void PreSequence ()
	{
		if (this.target != null)
		{
			if(this.local)
                this.target.localPosition = this.initialPosition;
			else
                this.target.position = this.initialPosition;

            if (this.randomizeOnPlay)
            {
                // Each axis is drawn between minus and plus its direction component, so a zero
                // component stays zero. For example, direction (1,0,0) can only punch along ±x.
                float randomX = Random.Range(-this.direction.x, this.direction.x);
                float randomY = Random.Range(-this.direction.y, this.direction.y);
                float randomZ = Random.Range(-this.direction.z, this.direction.z);
                // Normalizing makes the length equal magnitude whatever the draw was. An all-zero
                // draw normalizes to zero, which gives no movement.
                this.extremePoint = new Vector3(randomX, randomY, randomZ).normalized * this.magnitude;
            }
            else
            {
                // Direction (3,4,0) with magnitude 2 gives (1.2,1.6,0).
                this.extremePoint = this.direction.normalized * this.magnitude;
            }
		}

        base.PreSequence();
    }

	protected override void Tween (float t)
	{
		if (target == null)
		{
			Debug.LogWarning(string.Format("Target not assigned on PositionPunchTweenSequence {0}.", this.name));
			return;
		}
		
		float value = this.curve.Evaluate(t);

        // A curve that starts and ends at 0 returns the target to rest. PostSequence also resets
        // the position after the run.
        Vector3 result = this.initialPosition + value * this.extremePoint;

		if(this.local)
			this.target.localPosition = result;
		else
			this.target.position = result;
	}

	protected override void PostSequence ()
	{
		if (this.target != null)
		{
			if(this.local)
					this.target.localPosition = this.initialPosition;
			else
					this.target.position = this.initialPosition;
		}
		
		base.PostSequence();
	}
	#endregion
}
