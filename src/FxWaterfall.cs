/*
 * Builds a mesh of 1024 randomly sized and placed flat quads at start and passes the bend vector
 * to the renderer's own material every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class FxWaterfall : MonoBehaviour
{
    [SerializeField]
    Vector3 bend;

    // Use this for initialization
    void Start ()
    {
        Mesh result = new Mesh();

        List<int> mtr = new List<int>();
        List<Vector3> mvx = new List<Vector3>();
        List<Vector2> uv0 = new List<Vector2>();
        
        float x = 0f;
        float w = 0.5f;
        float y = 0f;
        
        // Each quad lies in the XZ plane at height y, scaled by s. With s = 0.5 and x = 4 it spans
        // x from -0.25 to 0.25 and z from 2 to 2.5, and its four vertices share the uv (c, a). The
        // first quad uses x = y = 0, since new values are drawn only after it.
        for (int i = 0; i < 1024; ++i)
        {
            float c = Random.Range(30f, 60f);
            float a = Random.Range(0f, 1f);
            float s = Random.Range(0.1f, 1f);

            mvx.Add(new Vector3(-w * s, y, x * s));
            mvx.Add(new Vector3( w * s, y, x * s));
            mvx.Add(new Vector3(-w * s, y, (x + 1f) * s));
            mvx.Add(new Vector3( w * s, y, (x + 1f) * s));

            for (int j = 0; j < 4; ++j)
                uv0.Add(new Vector2(c, a));

            int l0 = mvx.Count - 4;
            int l1 = mvx.Count - 3;
            int l2 = mvx.Count - 2;
            int l3 = mvx.Count - 1;

            mtr.Add(l2); mtr.Add(l1); mtr.Add(l0);
            mtr.Add(l1); mtr.Add(l2); mtr.Add(l3);
            
            x = Random.Range(0f, 8f);
            y = Random.Range(0f, 8f);
        }

        result.vertices = mvx.ToArray();
        result.triangles = mtr.ToArray();
        result.uv = uv0.ToArray();
        result.bounds = new Bounds(Vector3.zero, Vector3.one * 128f);

        transform.GetComponent<MeshFilter>().sharedMesh = result;
    }
	
	// Update is called once per frame
	void Update ()
    {
        GetComponent<Renderer>().material.SetVector("_Bend", bend);
	}
}
