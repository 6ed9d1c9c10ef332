/*
 * Builds the shader text for a force term: property names, fixed from and to literals, an extra
 * VEC3 declaration, and a prefix that multiplies by the force.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

[Serializable]
public class GpuParticlesForceInterpolation : GpuParticlesBaseInterpolation
{
	[SerializeField]
	public Vector3 force;

	public override string GetBeginEnd(int n)
	{
		return "_Force" + n + "BeginEnd";
	}

	public override string GetFrom(int n)
	{
		return "0";
	}

	public override string GetTo(int n)
	{
		return "1";
	}

	public override void AddProperties(int n, List<string> properties)
	{
		base.AddProperties(n, properties);
		properties.Add("VEC3 _Force" + n);
	}

	public override string GetExpressionPrefix(int n)
	{
		if (inlineInShader)
		{
			return ToString(force) + " * ";
		}
		return "_Force" + n + " * ";
	}

	static string ToString(Vector3 v)
	{
		// Invariant culture keeps '.' as the decimal separator on any locale, so (1.5, 0, -2)
		// becomes VEC3(1.5, 0, -2).
		return string.Format(CultureInfo.InvariantCulture, "VEC3({0}, {1}, {2})", v.x, v.y, v.z);
	}
}
