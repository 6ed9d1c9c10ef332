/*
 * Serializable interpolation settings that write shader source fragments for a slot index n. Each
 * getter returns either a literal value inlined into the shader or the name of a shader property.
 * AddProperties lists the declarations of the properties that those names refer to. The base class
 * handles begin, end and duration, packed into one VEC3 that subclasses name through GetBeginEnd.
 * The color and scale subclasses add their own from and to values.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using System.Globalization;

[Serializable]
public class GpuParticlesBaseInterpolation
{
	[SerializeField]
	public bool use;
	[SerializeField]
	public bool inlineInShader;
	[SerializeField]
	public float beginAt;
	[SerializeField]
	public float endAt = 1.0f;
	[SerializeField]
	public bool clamp;
	[SerializeField]
	public bool reverse;
	[SerializeField]
	public string expression;
	
	[SerializeField]
	public GpuParticlesInterpolation interpolation = GpuParticlesInterpolation.Linear;
	
	public virtual string GetBeginEnd (int n)
	{
		return string.Empty;
	}
	
	public virtual string GetFrom (int n)
	{
		return string.Empty;
	}
	
	public virtual string GetTo (int n)
	{
		return string.Empty;
	}
	
	public virtual string GetBegin (int n)
	{
		// Inlined numbers use the invariant culture, so the shader text gets a decimal point
		// rather than a locale comma; otherwise the begin value is read from the VEC3's x
		// component.
		return this.inlineInShader ? beginAt.ToString (CultureInfo.InvariantCulture) : GetBeginEnd (n) + ".x";
	}
	
	public virtual string GetEnd (int n)
	{
		return this.inlineInShader ? endAt.ToString (CultureInfo.InvariantCulture) : GetBeginEnd (n) + ".y";
	}
	
	public virtual string GetDuration (int n)
	{
		// Duration is stored as a reciprocal, e.g. beginAt 0.25 and endAt 0.75 give 1 / 0.5 = 2;
		// equal values divide by zero and produce infinity.
		return this.inlineInShader ? (1.0f / (endAt - beginAt)).ToString (CultureInfo.InvariantCulture) : GetBeginEnd (n) + ".z";
	}
	
	public virtual void AddProperties (int n, List<string> properties)
	{
		// The VEC3 is declared even when inlineInShader is set; both subclasses call this first.
		properties.Add ("VEC3 " + GetBeginEnd (n));
	}
	
	public virtual string GetExpressionPrefix (int n)
	{
		return string.Empty;
	}
}

[Serializable]
public class GpuParticlesColorInterpolation : GpuParticlesBaseInterpolation
{
	[SerializeField]
	public GpuParticlesInterpolationColorMode colorMode = GpuParticlesInterpolationColorMode.FromColorToColor;
	
	[SerializeField]
	public Color colorFrom = Color.white;
	[SerializeField]
	public Color colorTo = Color.white;
	
	public override string GetBeginEnd (int n)
	{
		return "_Color" + n + "BeginEnd";
	}
	
	public override string GetFrom (int n)
	{
		// In FromVertexToColor mode the vertex color is the start value, whether or not values are
		// inlined.
		return colorMode == GpuParticlesInterpolationColorMode.FromVertexToColor ?
			"i.color" : inlineInShader ? ToString (colorFrom) : "_Color" + n + "From";
	}
	
	public override string GetTo (int n)
	{
		return colorMode == GpuParticlesInterpolationColorMode.FromColorToVertex ?
			"i.color" : inlineInShader ? ToString (colorTo) : "_Color" + n + "To";
	}
	
	public override void AddProperties (int n, List<string> properties)
	{
		base.AddProperties (n, properties);
		
		// No From property is declared when the vertex supplies the start color, which matches
		// GetFrom.
		if (colorMode != GpuParticlesInterpolationColorMode.FromVertexToColor)
		{
			properties.Add ("VEC4 _Color" + n + "From");
		}
		
		// Likewise, no To property is declared when the vertex supplies the end color.
		if (colorMode != GpuParticlesInterpolationColorMode.FromColorToVertex)
		{
			properties.Add ("VEC4 _Color" + n + "To");
		}
	}
	
	private static string ToString (Color c)
	{
		// For example, white becomes VEC4(1, 1, 1, 1).
		return string.Format (CultureInfo.InvariantCulture, "VEC4({0}, {1}, {2}, {3})", c.r, c.g, c.b, c.a);
	}
}

[Serializable]
public class GpuParticlesScaleInterpolation : GpuParticlesBaseInterpolation
{
	[SerializeField]
	public float scaleFrom = 1.0f;
	[SerializeField]
	public float scaleTo = 0.0f;
	
	public override string GetBeginEnd (int n)
	{
		return "_Scale" + n + "BeginEnd";
	}
	
	public override string GetFrom (int n)
	{
		// When not inlined, from and to share one VEC2 property as its x and y.
		return inlineInShader ? scaleFrom.ToString (CultureInfo.InvariantCulture) : "_Scale" + n + ".x";
	}
	
	public override string GetTo (int n)
	{
		return inlineInShader ? scaleTo.ToString (CultureInfo.InvariantCulture) : "_Scale" + n + ".y";
	}
	
	public override void AddProperties (int n, List<string> properties)
	{
		base.AddProperties (n, properties);
		properties.Add ("VEC2 _Scale" + n);
	}
}
