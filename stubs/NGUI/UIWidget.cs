// Replacement for NGUI (UI library): widgets. UIWidget holds a colour (alpha is color.a); UILabel its text,
// sized by it; UISprite its sprite name and type. No drawing.
using System;
using UnityEngine;

public abstract class UIWidget : MonoBehaviour
{
	public Color color = Color.white;

	public float alpha { get { return color.a; } set { color.a = value; } }

	// The widget's size in units of its scale.
	public virtual Vector2 relativeSize { get { return new Vector2(1f, 1f); } }

	// Snaps position and scale to whole pixels.
	public void MakePixelPerfect()
	{
		Vector3 p = transform.localPosition, s = transform.localScale;
		transform.localPosition = new Vector3(MathF.Round(p.x), MathF.Round(p.y), p.z);
		transform.localScale = new Vector3(MathF.Max(1f, MathF.Round(s.x)), MathF.Max(1f, MathF.Round(s.y)), 1f);
	}
}

public class UILabel : UIWidget
{
	public string text = "";

	// Each character is half a line high wide; a line is one unit high.
	public override Vector2 relativeSize
	{
		get
		{
			string[] lines = (text ?? "").Split('\n');
			int longest = 0;
			foreach (string line in lines) longest = Math.Max(longest, line.Length);
			return new Vector2(longest * 0.5f, lines.Length);
		}
	}
}

public class UISprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled }

	public string spriteName;

	public virtual Type type { get { return Type.Simple; } }
}

public class UISlicedSprite : UISprite
{
	public override Type type { get { return Type.Sliced; } }
}
