/*
 * Merges the meshes of all child MusicEffect components into one mesh in this object's local
 * space, on a MeshFilter and MeshRenderer added at start. A first pass sizes the combined arrays.
 * A second pass grades and scales each effect's colors, offsets its indices, converts its vertices
 * and normals, and copies them in, adding a reversed copy of the triangles for backface effects.
 */
using UnityEngine;

public class MusicEffectRoot : MonoBehaviour
{
    MeshFilter mf;
    MeshRenderer mr;
    
    [SerializeField]
    bool fog2 = true;
	
	// Use this for initialization
	void Start ()
    {
        mf = gameObject.AddComponent<MeshFilter>();
        mr = gameObject.AddComponent<MeshRenderer>();

        mr.sharedMaterial = fog2 ? FxMaterialManager.MusicFxNoFogMaterial : FxMaterialManager.MusicFxMaterial;

        var fxs = GetComponentsInChildren<MusicEffect>();
        
        int totalVertexCount = 0;
        int totalTriangleCount = 0;
        for ( int i = 0; i < fxs.Length; ++i )
        {
            var fx = fxs[i];
            totalVertexCount += fx.Mesh.vertexCount;
            totalTriangleCount += fx.Mesh.triangles.Length;
            if ( fx.RenderBackface )
            {
                // A backface effect needs room for its triangle indices twice.
                totalTriangleCount += fx.Mesh.triangles.Length;
            }
        }

        // Above 65000 vertices nothing is built, keeping indices within a 16-bit range.
        if ( totalVertexCount > 65000 )
        {
            D.LogError( string.Format( "Effects Group {0} contains more then 65000 vertices", name ) );
            return;
        }

        var uva = new Vector2[totalVertexCount];
        var vxa = new Vector3[totalVertexCount];
        var nra = new Vector3[totalVertexCount];
        var cla = new Color[totalVertexCount];
        var tla = new int[totalTriangleCount];

        int vertexOffset = 0;
        int triangleOffset = 0;

        for ( int i = 0; i < fxs.Length; ++i )
        {
            var fx = fxs[i];
            var msh = fx.Mesh;
            // Grading runs before the mesh's arrays are read, so any change it makes to the mesh
            // is included.
            switch ( fx.GradingMode )
            {
                case FxGradingMode.Solid:
                    FxMaterialManager.SetSolid( msh, fx.GradingStripe );
                    break;
                case FxGradingMode.YAxisGradient:
                    FxMaterialManager.SetYAxisGradient( msh, fx.GradingStripe );
                    break;
                case FxGradingMode.XAxisGradient:
                    FxMaterialManager.SetXAxisGradient( msh, fx.GradingStripe );
                    break;
            }

            var vx = msh.vertices;
            var uv = msh.uv;
            var nr = msh.normals;
            var cl = msh.colors;
            var tl = msh.triangles;

            // With Randomize, one factor dims red, green and blue for the whole effect: c.r = 1,
            // Low = 0.25 and r = 0.5 give 0.125. Alpha scales by Power only.
            float r = fx.Randomize ? UnityEngine.Random.Range(0f,1f) : 1f;
            for ( int j = 0; j < cl.Length; ++j )
            {
                var c = cl[j];
                cl[j] = new Color( c.r * fx.Low * r, c.g * fx.Mid * r, c.b * fx.High * r, c.a * fx.Power );
            }

            // Shifted by the vertices already copied, so the indices point at this effect's slots
            // in the merged arrays.
            for ( int j = 0; j < tl.Length; ++j )
            {
                tl[j] += vertexOffset;
            }

            for ( int j = 0; j < vx.Length; ++j )
            {
                // Child local space to world space to this object's local space.
                vx[j] = transform.InverseTransformPoint( fx.transform.TransformPoint( vx[j] ) );
            }

            for ( int j = 0; j < nr.Length; ++j )
            {
                nr[j] = transform.InverseTransformDirection( fx.transform.TransformDirection( nr[j] ) );
            }

            // A mesh lacking uvs, normals or colors copies nothing there, leaving zeroed slots.
            System.Array.Copy( vx, 0, vxa, vertexOffset, vx.Length );
            System.Array.Copy( uv, 0, uva, vertexOffset, uv.Length );
            System.Array.Copy( nr, 0, nra, vertexOffset, nr.Length );
            System.Array.Copy( cl, 0, cla, vertexOffset, cl.Length );
            System.Array.Copy( tl, 0, tla, triangleOffset, tl.Length );

            vertexOffset += vx.Length;
            triangleOffset += tl.Length;

            if ( fx.RenderBackface )
            {
                // Swapping the first two indices of each already offset triangle reverses its
                // winding.
                for ( int j = 0; j < tl.Length; j += 3 )
                {
                    int p = tl[j + 0];
                    int q = tl[j + 1];
                    int r0 = tl[j + 2];
                    tl[j + 0] = q;
                    tl[j + 1] = p;
                    tl[j + 2] = r0;
                }

                System.Array.Copy( tl, 0, tla, triangleOffset, tl.Length );
                triangleOffset += tl.Length;
            }
        }

        Mesh block = new Mesh();
        block.vertices = vxa;
        block.uv = uva;
        block.colors = cla;
        block.normals = nra;
        block.triangles = tla;
        // The merged mesh is neither shown in the hierarchy nor saved with the scene.
        block.hideFlags = HideFlags.HideAndDontSave;
        mf.sharedMesh = block;
    }
}
