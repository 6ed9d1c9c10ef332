// Stand-in for the Unity engine (UnityEngine): small enums (audio, texture, fog, object flags, network) and LayerMask.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum FFTWindow { Rectangular, Triangle, Hamming, Hanning, Blackman, BlackmanHarris }
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum FogMode { Linear = 1, Exponential, ExponentialSquared }
	public enum TextureFormat { Alpha8 = 1, ARGB4444, RGB24, RGBA32, ARGB32 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	[System.Flags]
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 4, NotEditable = 8, HideAndDontSave = 13 }

	public struct LayerMask
	{
		// Unity's built-in layers; any other name is a project layer, given the next free user layer (8 up) on first ask.
		static readonly Dictionary<string, int> _layers = new Dictionary<string, int> {
			{ "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
		};

		public static int NameToLayer(string layerName)
		{
			if (!_layers.TryGetValue(layerName, out int layer))
				_layers[layerName] = layer = 8 + _layers.Count - 5;
			return layer;
		}
	}
}
