using UnityEngine;

/// <summary>
/// An inventory slot of the HUD and the equipment screen: a frame with the symbol of the item type it holds
/// (UNDEFINED is the empty slot, shown with its own symbol). AnimateEnable grows a new item's symbol in,
/// AnimateUnset shrinks it away over the power's duration and empties the slot at the end. isAnimating is true
/// while either runs; Menu3DSlotList ignores clicks on the slot meanwhile, and the game states find the slot of
/// the running power by it.
/// </summary>
public class Menu3DItemSlot : MonoBehaviour
{
	public enum GUIColor
	{
		WHITE,
		CYAN
	}

	private const string SYMBOL 			= "Symbol";
	private const string FRAME 				= "Frame";
	private const float ENABLE_DURATION 	= 0.34f;

	private InventoryItem.Type _currentType = InventoryItem.Type.UNDEFINED;
	private EasyAnimate _animate = new EasyAnimate();
	private UISprite _symbol;
	private UISprite _frame;
	/// <summary>
	/// The symbol's scale in the scene, which the animations grow it back to.
	/// </summary>
	private Vector3 _symbolScale;

	public InventoryItem.Type currentType 	{ get { return _currentType; } }
	public bool isAnimating 				{ get { return _animate.IsAnimating(); } }

	void Awake()
	{
		_symbol = transform.Find( SYMBOL ).GetComponent<UISprite>();
		_frame = transform.Find( FRAME ).GetComponent<UISprite>();
		_symbolScale = _symbol.transform.localScale;
	}

	void Update()
	{
		_animate.Update();
	}

	/// <summary>
	/// The look of the HUD and inventory rows: frame and symbol, in the menus' cyan.
	/// </summary>
	public void EnableType( InventoryItem.Type pType )
	{
		EnableType( pType, true, true, GUIColor.CYAN );
	}

	/// <summary>
	/// Shows the type at once; the swipe items of the equipment screen show the symbol alone, in white.
	/// </summary>
	public void EnableType( InventoryItem.Type pType, bool pShowSymbol, bool pShowFrame, GUIColor pColor )
	{
		Color color = pColor == GUIColor.WHITE ? Color.white : new Color( 19/255f, 247/255f, 239/255f );
		_currentType = pType;

		_symbol.spriteName 	= new InventoryItem { itmType = pType }.GetSpriteName();
		_symbol.color 		= color;
		_symbol.enabled 	= pShowSymbol;
		_frame.color 		= color;
		_frame.enabled 		= pShowFrame;
	}

	/// <summary>
	/// Shows a newly earned item, its symbol growing from pFrom to its own scale.
	/// </summary>
	public void AnimateEnable( InventoryItem.Type pType, Vector3 pFrom )
	{
		EnableType( pType );
		_symbol.transform.localScale = pFrom;
		_animate.ScaleLocalTo( _symbol.transform, _symbolScale, ENABLE_DURATION, Easing.EaseOutExpo );
	}

	/// <summary>
	/// Counts down over pDuration, shrinking the symbol, then empties the slot.
	/// </summary>
	public void AnimateUnset( float pDuration )
	{
		_animate.ScaleLocalTo( _symbol.transform, Vector3.zero, pDuration, null, Empty );
	}

	/// <summary>
	/// Empties the slot now and drops any animation.
	/// </summary>
	public void Unset()
	{
		_animate.Clear();
		Empty();
	}

	public void PauseAnimation()
	{
		_animate.PauseAll();
	}

	public void ResumeAnimation()
	{
		_animate.UnpauseAll();
	}

	private void Empty()
	{
		_symbol.transform.localScale = _symbolScale;
		EnableType( InventoryItem.Type.UNDEFINED );
	}
}
