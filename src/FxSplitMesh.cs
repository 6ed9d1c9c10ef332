/*
 * Rebuilds the mesh so every triangle is a separate piece, then drives the material's _Power and
 * _RotatePower values. Start gives each triangle its own three vertices, a randomly rotated face
 * normal and one random UV shared by its corners. Explode or the on-screen button sets a power
 * target, which Update approaches with easeOutQuint and writes to _Power every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class FxSplitMesh : MonoBehaviour
{
    private float powerCurrent;
    private float powerTarget;
    private float start;

    void Start()
    {
        Mesh originalMesh = GetComponent<MeshFilter>().sharedMesh;
        Mesh shatteredMesh = new Mesh();
        var indicies = new List<int>();
        var vertices = new List<Vector3>();
        var normals = new List<Vector3>();
        var uvs = new List<Vector2>();

        int[] ind = originalMesh.triangles;
        Vector3[] verts = originalMesh.vertices;

        for (int i = 0; i < ind.Length; i += 3)
        {
            // Indices are sequential because each triangle's corners are copied, in order, as new
            // unshared vertices.
            indicies.Add(i);
            indicies.Add(i + 1);
            indicies.Add(i + 2);
            
            Vector3 p1 = verts[ind[i ]];
            Vector3 p2 = verts[ind[i+1]];
            Vector3 p3 = verts[ind[i+2]];
            
            vertices.Add(p1);
            vertices.Add(p2);
            vertices.Add(p3);
            
            var normal = Vector3.Cross(p2 - p1, p3 - p1);
            normal = Quaternion.Euler(
                Random.Range(0f, 360f),
                Random.Range(0f, 360f),
                Random.Range(0f, 360f)
            ) * normal;
            normal = normal.normalized;
            
            normals.Add(normal);
            normals.Add(normal);
            normals.Add(normal);

            // One random UV per triangle, so all three corners carry the same value for that
            // piece.
            float x = Random.Range(-.5f, .5f);
            float y = Random.Range(-.5f, .5f);
            uvs.Add(new Vector2(x, y));
            uvs.Add(new Vector2(x, y));
            uvs.Add(new Vector2(x, y));
        }
        
        shatteredMesh.vertices = vertices.ToArray();
        shatteredMesh.triangles = indicies.ToArray();
        shatteredMesh.normals = normals.ToArray();
        shatteredMesh.uv = uvs.ToArray();

        GetComponent<MeshFilter>().sharedMesh = shatteredMesh;
    }

    public void Explode()
    {
        start = Time.time;
        powerTarget = 512;
        renderer.material.SetFloat("_RotatePower", 8.0f);
    }
    
    void Update()
    {
        if (powerCurrent != powerTarget)
        {
            // Eased over 6 seconds from the value reached so far; from 0 to 512 at t = 0.5,
            // easeOutQuint gives 512 × (1 − 0.03125) = 496.
            powerCurrent = easeOutQuint(powerCurrent, powerTarget, Mathf.Clamp01((Time.time - start) / 6.0f));
        }
        
        renderer.material.SetFloat("_Power", powerCurrent);
    }

    void OnGUI()
    {
        if (GUILayout.Button("Explode Mesh"))
        {
            start = Time.time;
            powerTarget = 8 * 16;
            renderer.material.SetFloat("_RotatePower", 8.0f);
        }
    }
    
    float easeInQuint(float start, float end, float value){
        end -= start;
        return end * value * value * value * value * value + start;
    }
 
    /// <summary>
    /// t = 0 returns start and t = 1 returns end exactly, because value becomes −1 or 0 before the
    /// fifth power.
    /// </summary>
    float easeOutQuint(float start, float end, float value){
        value--;
        end -= start;
        return end * (value * value * value * value * value + 1) + start;
    }
}
