/*
 * Builds one mesh at start that decorates a level's path with a border band and with copies of a
 * triangle mesh, then passes the walker's rotation to the material every frame. Start samples the
 * path from the Level component's start node. Every 16 units it adds a six-vertex ring joined to
 * the previous ring, and every 256 units it adds a full copy of the triangle mesh. Vertices stay
 * in the triangle's local frame, and each carries its sample's position and rotation in uv, uv1
 * and its normal. OnDrawGizmos repeats the corner search and the sampling to preview outlines.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class FxTriangles : MonoBehaviour
{
    [SerializeField]
    bool annetteMode;
    [SerializeField]
    Mesh triangle;
    [SerializeField]
    float borderWidth = 2f;
    
    PathWalker walkerTexasRanger;
    Matrix4x4 mx;
    
	// Use this for initialization
	void Start ()
    {
        walkerTexasRanger = transform.GetComponent<Level>().walker;
        
        Mesh result = new Mesh();

        int[] tr = triangle.triangles;
        Vector3[] vx = triangle.vertices;
        Vector3 topVertex = new Vector3();
        Vector3 bottomLeftVertex = new Vector3();
        Vector3 bottomRightVertex = new Vector3();
        // Corners start at the origin, so a vertex replaces one only by passing zero on that axis:
        // the highest y becomes the top, and the lowest and highest x become the bottom left and
        // right.
        for (int i = 0; i < vx.Length; ++i)
        {
            Vector3 p = vx[i];
            if (p.y > topVertex.y)
                topVertex = p;
            if (p.x < bottomLeftVertex.x)
                bottomLeftVertex = p;
            if (p.x > bottomRightVertex.x)
                bottomRightVertex = p;
        }
        
        List<int> mtr = new List<int>();
        List<Vector3> mvx = new List<Vector3>();
        List<Vector2> uv0 = new List<Vector2>();
        List<Color> cl = new List<Color>();
        List<Vector2> uv1 = new List<Vector2>();
        List<Vector3> nm = new List<Vector3>();
        Level level = GetComponent<Level>();
        Path path = LevelNode.GetPath(level.startNode, level.startNode.CountTail(), 1000);
        
        float pathLen = path.Length();

        int b1Top = -1;
        int b1Left = -1;
        int b1Right = -1;
        int b2Top = -1;
        int b2Left = -1;
        int b2Right = -1;
        
        // One ring per 16 units; the six b indices carry the previous ring's vertex indices into
        // the next pass.
        for (float s = 0f; s < pathLen; s += 16f)
        {
            Vector3 position;
            Quaternion rotation;
            path.GetPoint(out position, out rotation, s);
            float angle;
            Vector3 axis;
            rotation.ToAngleAxis(out angle, out axis);

            // The sample pose goes into vertex data, not positions: uv0 holds position x and y,
            // uv1 holds z and the angle in radians, and the normal holds the rotation axis. The
            // six entries match the six vertices added below.
            for (int i = 0; i < 6; ++i)
            {
                uv0.Add(new Vector2(position.x, position.y));
                uv1.Add(new Vector2(position.z, angle * Mathf.Deg2Rad));
                nm.Add(axis);
            }

            Quaternion leftRotation = Quaternion.Euler(0f, 0f, 45f);
            Quaternion rightRotation = Quaternion.Euler(0f, 0f, -45f);

            // Two vertices straddle the top corner by half the border width in x, and two straddle
            // each bottom corner along directions turned 45 degrees either way.
            int swL1Index = mvx.Count;
            mvx.Add(topVertex + new Vector3(-borderWidth * 0.5f, 0f, 0f));
            int swL2Index = mvx.Count;
            mvx.Add(topVertex + new Vector3(+borderWidth * 0.5f, 0f, 0f));

            int swL3Index = mvx.Count;
            mvx.Add(bottomLeftVertex + leftRotation * new Vector3(0f, borderWidth * 0.5f, 0f));
            int swL4Index = mvx.Count;
            mvx.Add(bottomLeftVertex + rightRotation * new Vector3(0f, -borderWidth * 0.5f, 0f));

            int swL5Index = mvx.Count;
            mvx.Add(bottomRightVertex + rightRotation * new Vector3(0f, borderWidth * 0.5f, 0f));
            int swL6Index = mvx.Count;
            mvx.Add(bottomRightVertex + leftRotation * new Vector3(0f, -borderWidth * 0.5f, 0f));

            // The first ring has nothing to join. Later rings add six triangles, e.g. at s = 16
            // the new indices 6 to 11 give (7,6,0), (0,1,7), (8,9,2), (9,3,2), (11,10,4) and
            // (11,4,5).
            if (s > 0)
            {
                mtr.Add(swL2Index); mtr.Add(swL1Index); mtr.Add(b1Top);
                mtr.Add(b1Top); mtr.Add(b1Left); mtr.Add(swL2Index);
                mtr.Add(swL3Index); mtr.Add(swL4Index); mtr.Add(b1Right);
                mtr.Add(swL4Index); mtr.Add(b2Top);     mtr.Add(b1Right);
                mtr.Add(swL6Index); mtr.Add(swL5Index); mtr.Add(b2Left);
                mtr.Add(swL6Index); mtr.Add(b2Left);    mtr.Add(b2Right);
            }

            b1Top = swL1Index; b1Left = swL2Index; b1Right = swL3Index;
            b2Top = swL4Index; b2Left = swL5Index; b2Right = swL6Index;
        }
        
        for (float s = 0f; s < pathLen; s += 256f)
        {
            Vector3 position;
            Quaternion rotation;
            path.GetPoint(out position, out rotation, s);
            float angle;
            Vector3 axis;
            rotation.ToAngleAxis(out angle, out axis);

            // Indices use mvx.Count before this copy's vertices are appended, so this loop must
            // run before the vertex loop below. Each triangle is added in both windings so it
            // faces both ways.
            for (int i = 0; i < tr.Length; i += 3)
            {
                mtr.Add(mvx.Count + tr[i + 1]);
                mtr.Add(mvx.Count + tr[i + 0]);
                mtr.Add(mvx.Count + tr[i + 2]);

                mtr.Add(mvx.Count + tr[i + 0]);
                mtr.Add(mvx.Count + tr[i + 1]);
                mtr.Add(mvx.Count + tr[i + 2]);
            }

            for (int i = 0; i < vx.Length; ++i)
            {
                uv0.Add(new Vector2(position.x, position.y));
                uv1.Add(new Vector2(position.z, angle * Mathf.Deg2Rad));
                nm.Add(axis);

                mvx.Add(vx[i]);
            }
        }

        result.vertices = mvx.ToArray();
        result.triangles = mtr.ToArray();
        result.normals = nm.ToArray();
        result.uv = uv0.ToArray();
        result.uv1 = uv1.ToArray();
        result.colors = cl.ToArray();
        // Bounds are set explicitly to a cube of side 4096 at the origin, because the vertex
        // positions only span the triangle's own size while the path positions sit in the uv
        // channels.
        result.bounds = new Bounds(Vector3.zero, Vector3.one * 4096f);
        
        transform.GetComponent<MeshFilter>().sharedMesh = result;
        D.Log(string.Format("Triangle path mesh created {0} vertices and {1} triangles", mvx.Count, mtr.Count / 3));
	}
    
	// Update is called once per frame
	void Update ()
    {
        // The value goes on the shared material, so every renderer using it sees the walker's
        // rotation, converted from degrees to radians.
        GetComponent<Renderer>().sharedMaterial.SetFloat("_a", Mathf.Deg2Rad * walkerTexasRanger.rotation);
    }

    void OnDrawGizmos()
    {
        // Only in the editor with annetteMode on; the path is rebuilt on every gizmo draw.
        if (!Application.isEditor || !annetteMode)
            return;

        Vector3[] vx = triangle.vertices;
        Vector3 topVertex = new Vector3();
        Vector3 bottomLeftVertex = new Vector3();
        Vector3 bottomRightVertex = new Vector3();
        for (int i = 0; i < vx.Length; ++i)
        {
            Vector3 p = vx[i];
            if (p.y > topVertex.y)
                topVertex = p;
            if (p.x < bottomLeftVertex.x)
                bottomLeftVertex = p;
            if (p.x > bottomRightVertex.x)
                bottomRightVertex = p;
        }

        Level level = transform.GetComponent<Level>();
        Path path = LevelNode.GetPath(level.startNode, level.startNode.CountTail(), 1000);

        float pathLen = path.Length();

        Gizmos.color = Color.cyan;
        for (float s = 0f; s < pathLen; s += 32f)
        {
            Vector3 position;
            Quaternion rotation;
            path.GetPoint(out position, out rotation, s);

            // Outline of the triangle at a fifth of its size, turned by the path rotation.
            Vector3 vix = rotation * topVertex * 0.2f;
            Vector3 blx = rotation * bottomLeftVertex * 0.2f;
            Vector3 brx = rotation * bottomRightVertex * 0.2f;
            
            Gizmos.DrawLine(position + vix, position + blx);
            Gizmos.DrawLine(position + vix, position + brx);
            Gizmos.DrawLine(position + brx, position + blx);
        }

        Gizmos.color = Color.white;
    }
}
