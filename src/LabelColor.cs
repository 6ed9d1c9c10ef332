/*
 * Stores a preset colour choice for a label, picked in the inspector and mapped to fixed RGB
 * values, each channel written over 255. Start removes the component from its object.
 */
using UnityEngine;

[RequireComponent(typeof (UILabel))]
[ExecuteInEditMode]  
public class LabelColor : MonoBehaviour 
{	
	public enum ValidColors
	{
		WHITE,
		CYAN,
		YELLOW,
		BLUE,
		GREY
	}

	private Color _colorWHITE = Color.white;
	private Color _colorCYAN = new Color(19f / 255f, 247f / 255f, 239f / 255f);		
	private Color _colorYELLOW = new Color(250f / 255f, 244f / 255f, 83f / 255f);
	private Color _colorBLUE = new Color(18f / 255f, 21f / 255f, 48f / 255f);
	private Color _colorGREY = new Color(191f / 255f, 191f / 255f, 191f / 255f);

	public ValidColors defaultColor = ValidColors.CYAN;

	void  Start () 
	{		
		// Destroys only this component, not the GameObject or its label.
		GameObject.Destroy (this);
	}

	Color GetDefaultColor ()
	{
		switch(defaultColor)
		{
			case ValidColors.WHITE:
				return _colorWHITE;
			
			case ValidColors.YELLOW:
				return _colorYELLOW;
			
			case ValidColors.BLUE:
				return _colorBLUE;
			
			case ValidColors.GREY:
				return _colorGREY;
			
			// Cyan is both its own case and the fallback for any value not listed above.
			case ValidColors.CYAN:
			default:
				return _colorCYAN;
		}
	}
}
