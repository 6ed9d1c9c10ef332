using UnityEngine;

[AddComponentMenu("RenvaTra/Sequencer/Tween/Scale/Scale (From To)")]
public class ScaleFromToTweenSequence : TweenSequenceBase
{
    public Transform target;
    public bool isRelative;
    private Vector3 origin = Vector3.zero;
    public Vector3 from = Vector3.zero;
    public Vector3 to = Vector3.zero;

    #region TweenSequenceBase implementation

    /// <summary>
    /// With no target, Tween warns. The multiplication is applied once at Initialize, so
    /// in relative mode from and to are factors of the starting scale. For example, (2,2,2) on a
    /// scale of 3 gives 6.
    /// </summary>
    protected override void Initialize()
    {
        if (target != null)
        {
            this.origin = target.localScale;
        }

        if (this.isRelative)
        {
            this.from = new Vector3(this.origin.x * this.from.x, this.origin.y * this.from.y, this.origin.z * this.from.z);
            this.to = new Vector3(this.origin.x * this.to.x, this.origin.y * this.to.y, this.origin.z * this.to.z);
        }
        
        base.Initialize();
    }

    protected override void PreSequence()
    {
		base.PreSequence();
    }

    protected override void Tween(float t)
    {
		if(target == null)
		{
			Debug.LogWarning(string.Format("Target not assigned on ScaleFromToTweenSequence {0}.", this.name));
			return;
		}
		
		float normalizedValue = this.curve.Evaluate(t);

        Vector3 result = this.from + (this.to - this.from) * normalizedValue;

        this.target.localScale = result;
    }
    #endregion
}
