/*
 * Places an object on a Path at a given track distance, turned about the path's forward axis onto
 * one of three sides 120 degrees apart and pushed out by a radius. Subclasses call BaseInit to set
 * it up; from then on Update advances the animation and re-places the object every frame.
 * Colliders cached in Awake are enabled by BaseInit and disabled by Despawn, which hands the
 * object back to the resource pool. Static tables give each of the four colour types a Color and a
 * sprite name.
 */
using System;
using System.Collections.Generic;
using Hello.Collections;
using UnityEngine;

public class PathObject : MonoBehaviour {
	public enum PoType {
		NONE = -1,
		RED,
		GREEN,
		BLUE,
		YELLOW,
		OBSTACLE_DASH,
		OBSTACLE_V,
		GATE,
		ENEMY_SHIP
	};
	public enum Side {
		SideA = 0,
		SideB = 1,
		SideC = 2,
		Center = 3
	};
	
	public enum Lane {
		Left = -1,
		Center = 0,
		Right = 1
	}
	
	private static Dictionary<PoType, Color> _colorTypes = new Dictionary<PoType, Color>(){
		{PoType.BLUE, Color.blue},
		{PoType.RED, Color.red},
		{PoType.GREEN, Color.green},
		{PoType.YELLOW, Color.yellow}
	};
	
    private static Dictionary<PoType, String> _spriteTypes = new Dictionary<PoType,string>(){
		{PoType.YELLOW, "HUD-Combo-Item-1"},
		{PoType.BLUE, "HUD-Combo-Item-2"},
		{PoType.GREEN, "HUD-Combo-Item-3"},
		{PoType.RED, "HUD-Combo-Item-4"}
	};

    /// <summary>
    /// Returns color of given object
    /// </summary>
    /// <returns>The type color.</returns>
    /// <param name="pType">P type.</param>
	public static Color GetTypeColor (PoType pType) {
		// Only the four colour types have entries, so any other type makes the indexer throw
		// KeyNotFoundException.
		return _colorTypes[pType];
	}

    /// <summary>
    /// Returns the name of the sprite for a given object:
    ///     HUD-Combo-Item-1 for YELLOW
    ///     HUD-Combo-Item-2 for BLUE
    ///     HUD-Combo-Item-3 for GREEN
    ///     HUD-Combo-Item-4 for RED
    /// </summary>
    /// <returns>The type sprite.</returns>
    /// <param name="pType">P type.</param>
    public static string GetTypeSprite (PoType pType) { return _spriteTypes[pType]; }
	
	public PoType      poType;
	
	internal Side      side;
	internal Lane      lane;
	internal float     rotationOffset;
	internal float     trackPosition;

	public bool isAlive;
		
	protected float     _rotation;
	protected float     _radius;
	protected Path      _path;
	protected Action _returnToPoolAction;
	
	protected EasyAnimate       _anim           = new EasyAnimate(null);
	protected ComponentCache    _componentCache = new ComponentCache();
	
	void Awake () {
        // grab all colliders
		_componentCache.CreateCache<Collider>(GetComponentsInChildren<Collider>());
	}
	
	void OnEnable(){
	}
	
	protected void BaseInit(Path pPath, PoType pType, float pTrackDistance, float pRadius, Side pSide, Lane pLane) {
		_path	=	pPath;

		isAlive = true; 
		SetCollidersEnabledState(isAlive);

		// Cos(2π/3) is -0.5, so the radius is halved: a pRadius of 10 gives 5.
		_radius = pRadius*(1+Mathf.Cos(Mathf.PI * 2f / 3f));
		
		side			=	pSide;
		lane			=	pLane;
		
		poType	 		=	pType;
		trackPosition	=	pTrackDistance;

        // SideA gives 60, SideB 180 and SideC 300 degrees. Center would give 420, but its radius
        // is set to 0 below.
        _rotation = 120 * (int)side + 60;

        if (pSide == Side.Center)
        {
            _radius = 0;
        }

        // The lambda is built once per instance and kept across pool reuse.
        if (_returnToPoolAction == null) {
            _returnToPoolAction = () => ResourcePool.ReturnManually(gameObject);
		}
    }

    protected virtual void Update () {
		// Does nothing until BaseInit has set a path.
		if (_path == null){return;}
		_anim.Update();
		SetPositionOnTrack();
    }

    protected void SetPositionOnTrack()
    {
        Vector3 position;
        Quaternion rotation;
        _path.GetPoint(out position, out rotation, trackPosition);

        transform.position = position;
        // Applies the path's rotation first, then turns about the local forward axis by the side
        // angle plus rotationOffset.
        transform.rotation = rotation * Quaternion.AngleAxis(_rotation + rotationOffset, Vector3.forward);
    }
	
	public void SetCollidersEnabledState(bool pState){
        // turn them on or off for this object
		Collider[] list = _componentCache.GetCache<Collider>();
		for (int i = 0; i < list.Length; ++i) {
			list[i].enabled = pState;
		}
	}
	
	public virtual void Despawn(){
		isAlive	=	false; 
		SetCollidersEnabledState(false);
		_anim.Clear();
	    ResourcePool.ReturnManually (gameObject);
	}
}
