/*
 * Applies the inspector-set mip map bias to one texture once at start, and does nothing when no
 * texture is assigned.
 */
using UnityEngine;

public class MipMapBias : MonoBehaviour
{
	public Texture2D texture;
	public float bias;

	// Use this for initialization
	void Start ()
	{
		if (texture != null) {
			this.texture.mipMapBias = this.bias;
		}
	}
}
