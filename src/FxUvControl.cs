/*
 * Each frame pushes the texture and the (u, v) pair, which Set changes, into the _MainTex and _UV
 * properties of the renderer's shared material, so every object sharing that material shows the
 * same values.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;


public class FxUvControl : MonoBehaviour
{
#pragma warning disable 649
    [SerializeField] float u;
    [SerializeField] float v;
    [SerializeField] internal Texture2D texture;

    void Update()
    {
        renderer.sharedMaterial.SetTexture("_MainTex", texture);
        renderer.sharedMaterial.SetVector("_UV", new Vector2(u, v));
    }

    public void Set(float pU, float pV)
    {
        u = pU;
        v = pV;
    }
}
