/*
 * Prepares one mesh object for the color grading shaders when it starts. Start checks that a mesh
 * filter, a renderer and a mesh are present. It can then rebuild the mesh so each triangle has its
 * own corners with fixed UVs for line drawing. Next it passes the mesh and stripe to
 * FxMaterialManager according to the grading mode. Finally it gives the renderer either a new
 * per-object material or the shared one FxMaterialManager returns for the stripe and line setting.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FxMaterial : MonoBehaviour
{
    [SerializeField]
        private FxGradingMode mode;
    [SerializeField]
        private bool showLines;
    [SerializeField]
        private bool uniqueMaterial;
    [SerializeField]
        private Shader uniqueShader;
    [SerializeField]
        private Texture2D uniqueGradingTexture;
    [SerializeField]
        private Texture2D uniqueLinesTexture;
    [SerializeField]
        private int uniqueRow;
    [SerializeField]
        private int uniqueCol;
    [SerializeField]
        private FxGradingStripe stripe = FxGradingStripe.Ground;
    [SerializeField]
    private bool replaceMaterial = true;

    private void Start()
    {
        MeshFilter meshFilter = this.GetComponent<MeshFilter>();
        MeshRenderer meshRenderer = this.GetComponent<MeshRenderer>();

        if (!meshFilter)
        {
            Debug.LogWarning(string.Format("Object '{0}' does not have a mesh filter on it, can't apply FxMaterial color grading", this.gameObject.name));
            return;
        }

        if (!meshRenderer)
        {
            Debug.LogWarning(string.Format("Object '{0}' does not have a mesh renderer on it, can't apply FxMaterial color grading", meshFilter.gameObject.name));
            return;
        }

        // The filter's own copy of the mesh is edited below, so a missing shared mesh must stop here.
        if (!meshFilter.sharedMesh)
        {
            Debug.LogWarning(string.Format("Mesh Filter on object '{0}' does not have a mesh on it, can't apply FxMaterial color grading", meshFilter.gameObject.name));
            return;
        }

        //Calc lines
        if (showLines)
        {
            // Runs before the grading setters below so that they receive the rebuilt mesh.
            UpdateLineUV();
        }

        //Set mesh stuff
        switch (this.mode)
        {
            // The stripe enum is passed by its numeric value.
            case FxGradingMode.Solid: FxMaterialManager.SetSolid(meshFilter.mesh, (float)this.stripe); break;
            case FxGradingMode.XAxisGradient: FxMaterialManager.SetXAxisGradient(meshFilter.mesh, (float)this.stripe); break;
            case FxGradingMode.YAxisGradient: FxMaterialManager.SetYAxisGradient(meshFilter.mesh, (float)this.stripe); break;
        }

        // When this is false, the renderer keeps whatever material it already has and only the
        // mesh data changes.
        if (replaceMaterial)
        {
            // Unique materials get their own grading texture and a cell offset in texture units.
            // The row and column numbers are scaled by the manager's cell size in pixels and by
            // the pixel size, plus one pixel, so row 2 starts two row heights and one pixel in.
            if (uniqueMaterial)
            {
                //Unique stuff
                float rowOffset = uniqueRow * FxMaterialManager.GradingTextureRowHeight * FxMaterialManager.GradingTexturePixelSize + FxMaterialManager.GradingTexturePixelSize;
                float columnOffset = uniqueCol * FxMaterialManager.GradingTextureColumnWidth * FxMaterialManager.GradingTexturePixelSize + FxMaterialManager.GradingTexturePixelSize;
                if (showLines)
                {
                    // The new material is assigned through sharedMaterial and edited there, with
                    // the lines texture added as _Lines.
                    meshRenderer.sharedMaterial = new Material(uniqueShader);
                    meshRenderer.sharedMaterial.name = "Grading Lines Material ("+stripe+" UNIQUE)";
                    meshRenderer.sharedMaterial.mainTexture = uniqueGradingTexture;
                    meshRenderer.sharedMaterial.SetTexture("_Lines", uniqueLinesTexture);
                    meshRenderer.sharedMaterial.SetFloat("_GradingRowOffset", rowOffset);
                    meshRenderer.sharedMaterial.SetFloat("_GradingColumnOffset", columnOffset);
                }
                else
                {
                    // Without lines, the same offsets are set but no _Lines texture is added.
                    meshRenderer.material = new Material(uniqueShader);
                    meshRenderer.material.name = "Grading Material ("+stripe+" UNIQUE)";
                    meshRenderer.material.mainTexture = uniqueGradingTexture;
                    meshRenderer.material.SetFloat("_GradingRowOffset", rowOffset);
                    meshRenderer.material.SetFloat("_GradingColumnOffset", columnOffset);
                }
            }
            else
            {
                // Non-unique objects share the manager's material for this stripe and line
                // setting.
                meshRenderer.sharedMaterial = FxMaterialManager.GetMaterial(this.stripe, this.showLines);
            }
        }
    }

    private void UpdateLineUV()
    {
        MeshFilter meshFilter = this.GetComponent<MeshFilter>();
        // Changes the filter's own copy, so other objects using the mesh asset keep theirs.
        Mesh mesh = meshFilter.mesh;
        // The arrays are read once up front, and the loop indexes these copies rather than the
        // mesh.
        Vector3[] sharedVertices = mesh.vertices;
        Color[] sharedColors = mesh.colors;
        Vector3[] sharedNormals = mesh.normals;
        int[] sharedIndices = mesh.triangles;
        List<Vector2> updatedUV = new List<Vector2>();
        List<Vector3> updatedVertices = new List<Vector3>();
        List<Vector3> updatedNormals = new List<Vector3>();
        List<int> updatedIndices = new List<int>();
        List<Color> updatedColors = new List<Color>();

        // Each triangle gets three new vertices of its own, so no corner is shared: a quad of 4
        // vertices and 6 indices becomes 6 vertices. The corners get UVs (0,0), (1,0) and (0.5,1),
        // the same in every triangle.
        for (int i = 0; i < sharedIndices.Length; i += 3)
        {
            Vector3 t1 = sharedVertices[sharedIndices[i + 0]];
            Vector3 t2 = sharedVertices[sharedIndices[i + 1]];
            Vector3 t3 = sharedVertices[sharedIndices[i + 2]];

            Color c1 = Color.white;
            Color c2 = Color.white;
            Color c3 = Color.white;
            // Colors are copied only when the mesh has them; otherwise the color list stays empty
            // and the mesh ends up with no colors.
            if (sharedColors.Length > 0)
            {
                c1 = sharedColors[sharedIndices[i + 0]];
                c2 = sharedColors[sharedIndices[i + 1]];
                c3 = sharedColors[sharedIndices[i + 2]];
                updatedColors.Add(c1);
                updatedColors.Add(c2);
                updatedColors.Add(c3);
            }

            Vector3 n1 = sharedNormals[sharedIndices[i + 0]];
            Vector3 n2 = sharedNormals[sharedIndices[i + 1]];
            Vector3 n3 = sharedNormals[sharedIndices[i + 2]];

            Vector2 v1 = new Vector2(0f, 0f);
            Vector2 v2 = new Vector2(1f, 0f);
            Vector2 v3 = new Vector2(0.5f, 1f);

            // The new indices point at the three vertices about to be appended, so they must be
            // taken before those vertices are added.
            updatedIndices.Add(updatedVertices.Count);
            updatedIndices.Add(updatedVertices.Count + 1);
            updatedIndices.Add(updatedVertices.Count + 2);

            updatedNormals.Add(n1);
            updatedNormals.Add(n2);
            updatedNormals.Add(n3);

            updatedVertices.Add(t1);
            updatedVertices.Add(t2);
            updatedVertices.Add(t3);

            updatedUV.Add(v1);
            updatedUV.Add(v2);
            updatedUV.Add(v3);
        }

        // Vertices are set before triangles so that the new indices, three per triangle, refer to
        // vertices already present.
        mesh.vertices = updatedVertices.ToArray();
        mesh.uv1 = updatedUV.ToArray();
        mesh.normals = updatedNormals.ToArray();
        mesh.colors = updatedColors.ToArray();
        mesh.triangles = updatedIndices.ToArray();
    }
}
