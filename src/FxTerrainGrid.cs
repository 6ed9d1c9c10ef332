/*
 * Rebuilds the attached mesh once at start so that no two triangles share a vertex. Each
 * triangle's three corners are copied into new parallel lists of positions, normals and colors and
 * given fixed UVs, and then the mesh's arrays are replaced with these lists. The change is made on
 * sharedMesh, so every object using that mesh asset sees it.
 */
using System.Collections.Generic;
using UnityEngine;

public class FxTerrainGrid : MonoBehaviour
{
    private void Start()
    {
        MeshFilter mf = GetComponent<MeshFilter>();
        Mesh mesh = mf.sharedMesh;
        Vector3[] vertices = mesh.vertices;
        Color[] colors = mesh.colors;
        Vector3[] normals = mesh.normals;
        int[] triangles = mesh.triangles;

        List<Vector2> uvs = new List<Vector2>();
        List<Vector3> newVertices = new List<Vector3>();
        List<Vector3> newNormals = new List<Vector3>();
        List<int> newTriangles = new List<int>();
        List<Color> newColors = new List<Color>();

        for (int i = 0; i < triangles.Length; i += 3)
        {
            Vector3 p1 = vertices[triangles[i + 0]];
            Vector3 p2 = vertices[triangles[i + 1]];
            Vector3 p3 = vertices[triangles[i + 2]];

            // Colors are copied only when the source mesh has them; otherwise newColors stays
            // empty and an empty color array is assigned.
            if (colors.Length > 0)
            {
                Color c1 = colors[triangles[i + 0]];
                Color c2 = colors[triangles[i + 1]];
                Color c3 = colors[triangles[i + 2]];
                newColors.Add(c1);
                newColors.Add(c2);
                newColors.Add(c3);
            }

            Vector3 n1 = normals[triangles[i + 0]];
            Vector3 n2 = normals[triangles[i + 1]];
            Vector3 n3 = normals[triangles[i + 2]];

            // Every triangle gets the same three UVs, so each triangle covers the texture on its
            // own rather than continuing it from its neighbours.
            Vector2 uv1 = new Vector2(0, 0);
            Vector2 uv2 = new Vector2(1, 0);
            Vector2 uv3 = new Vector2(0.5f, 1);

            // Indices are taken from the count before this triangle's corners are added, so the
            // second triangle (i = 3) gets 3, 4 and 5, and the vertex count ends up equal to the
            // index count.
            newTriangles.Add(newVertices.Count);
            newTriangles.Add(newVertices.Count + 1);
            newTriangles.Add(newVertices.Count + 2);

            newNormals.Add(n1);
            newNormals.Add(n2);
            newNormals.Add(n3);

            newVertices.Add(p1);
            newVertices.Add(p2);
            newVertices.Add(p3);

            uvs.Add(uv1);
            uvs.Add(uv2);
            uvs.Add(uv3);
        }

        mesh.vertices = newVertices.ToArray();
        mesh.uv1 = uvs.ToArray();
        mesh.normals = newNormals.ToArray();
        mesh.colors = newColors.ToArray();
        // Triangles are assigned last, so their indices refer to the vertex arrays that have
        // already been enlarged.
        mesh.triangles = newTriangles.ToArray();
    }

}
