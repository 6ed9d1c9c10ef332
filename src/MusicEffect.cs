/*
 * Holds per-effect settings that MusicEffectRoot reads when merging child meshes. There, Low, Mid
 * and High scale a vertex color's red, green and blue, and Power scales its alpha. The class also
 * hands out the effect materials from Resources.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MusicEffect : MonoBehaviour
{
    public const float GlobalBouncePower = 8f;

    static Material material;
    
    [SerializeField] public bool Randomize;
    [SerializeField] public bool RenderBackface;
    [SerializeField] public int GradingStripe;
    [SerializeField] public FxGradingMode GradingMode;
    
    [SerializeField] public Mesh Mesh;
    [SerializeField] public bool ShowNormals;
    [SerializeField] public bool ShowColors;
    [SerializeField] public bool ShowVertices;

    [HideInInspector] public Mesh DebugMesh;

    [SerializeField] public float Low = 0.25f;
    [SerializeField] public float Mid = 0.25f;
    [SerializeField] public float High = 0.25f;
    [SerializeField] public float Power = 1.0f;

    public static Material GetDebugMaterial()
    {
        return (Material)Resources.Load( "MusicEffectColorDebugMaterial", typeof( Material ) );
    }

    public static Material GetMaterial()
    {
        // Loaded once and kept in the static field; the debug material above is loaded again on
        // every call.
        if ( material == null )
        {
            material = (Material)Resources.Load( "MusicEffectMaterial", typeof( Material ) );
            if ( material == null ) { D.LogError( string.Format( "Could not find material '{0}'", "MusicEffectMaterial" ) ); }
        }
        return material;
    }
}
