using System;
using UnityEngine;

public class Pickup : PathObject {
	public const string RESOURCE = "Pickups/Triangle";

	public bool   isMagnetized;
	public bool   isCombo;
	
	private Transform body;

    // body of pickup has a separate mesh for each color,
    // so each type names the one to show
	private static Tuple<PoType, String>[] _bodies = new Tuple<PoType, string>[]{
		Tuple.Create (PoType.BLUE, "Body/BlueBody"),
		Tuple.Create (PoType.RED, "Body/RedBody"),
		Tuple.Create (PoType.GREEN, "Body/GreenBody"),
		Tuple.Create (PoType.YELLOW, "Body/YellowBody")
	};

    /// <summary>
    /// Places the pickup on the path, resets its body,
    /// shows the body matching its type and sets isCombo.
    /// </summary>
    /// <param name="pPath">P path.</param>
    /// <param name="pType">P type.</param>
    /// <param name="pTrackDistance">P track distance.</param>
    /// <param name="pRadius">P radius.</param>
    /// <param name="pSide">P side.</param>
    /// <param name="pLane">P lane.</param>
    /// <param name="pIsCombo">If set to <c>true</c> p is combo.</param>
	public void InitPickup (Path pPath, PoType pType, float pTrackDistance, float pRadius, Side pSide, Lane pLane, bool pIsCombo) {
		BaseInit (pPath, pType, pTrackDistance, pRadius, pSide, pLane);		
		body = transform.Find ("Body");
        
	    // Magnetize moves and spins the body, so a reused pickup starts back at its origin.
	    body.localPosition = Vector3.zero;
		body.localRotation = Quaternion.identity;
		isMagnetized	   =	false;
		
		// Must follow BaseInit, which sets the poType read here.
		SetPickupColor();
		
		isCombo			   =	pIsCombo;
	}
	
	/// <summary>
	/// Both tweens run for one second; the body turns six full times, 2160 degrees.
	/// </summary>
	public void Magnetize (Transform pTarget) {
		isMagnetized = true;	

        // move ball to player
		_anim.TranslateTo(body, pTarget, 1f);
        //rotate
		_anim.Rotate(body, Vector3.up, 360 * 6, 1f);
	}
	
	protected override void Update () {
		if (_path == null){return;}
        // update internal
		base.Update();
		
		// While magnetized the tween owns the body's position, so it is not overwritten.
		if (isMagnetized) {
            
		} else {
            //if not, hold position
            body.localPosition = new Vector3(5 * (int)lane, _radius, 0);
        }
	}
	
    /// <summary>
    /// Show/hide Pickup bodies
    /// </summary>
    private void SetPickupColor () {
        // see _bodies at top for the body of each type
	    _bodies.ForEach(p => {
			// Exactly one body is shown for a color type; other types hide all four.
			if (p.First == poType) {
				transform.Find(p.Second).gameObject.SetActiveRecursively(true);
			} else {
				transform.Find(p.Second).gameObject.SetActiveRecursively(false);
			}
		});
	}
}
