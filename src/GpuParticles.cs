/*
 * Builds one static mesh on the CPU in which every particle is a copy of one of the source meshes,
 * and a shader animates it from values stored per vertex: emit time and velocity factor through
 * uv1, emission direction in the normals, and a vertex color. Awake creates or reuses the mesh,
 * filter, renderer and material and calls GenerateMesh. Start calls Awake again and then Play if
 * autoPlayOnStart is set. While playing, Update sends elapsed time, duration, velocity and the
 * force and rotation parameters that are not inlined to the material each frame. The rotation
 * interpolation class produces the shader property names and expression text, either inlining its
 * target in radians or naming a per-index property.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class GpuParticlesRotationInterpolation : GpuParticlesBaseInterpolation
{
    [SerializeField]
    public Vector3 rotateTo = Vector3.zero;
    
    /// <summary>
    /// For n = 2 this gives "_Rotation2BeginEnd", the same name rotationBeginNames holds and Update
    /// sets.
    /// </summary>
    public override string GetBeginEnd(int n)      {         return "_Rotation" + n + "BeginEnd";      }

    public override string GetFrom(int n)
    {
        // Fixed expression text, returned whatever n is.
        return "0";
    }

    public override string GetTo(int n)
    {
        return "1";
    }

    static string ToString(Vector3 v)
    {
        // Converts degrees to radians, the same conversion Update applies to non-inlined
        // rotations. Invariant culture keeps '.' as the decimal separator, so 90 degrees prints as
        // about 1.5708 even under a locale that uses commas.
        v *= Mathf.Deg2Rad;
        return string.Format(CultureInfo.InvariantCulture, "VEC3({0}, {1}, {2})", v.x, v.y, v.z);
    }

    public override void AddProperties(int n, List<string> properties)
    {
        base.AddProperties(n, properties);
        // The per-index target property is declared whether or not inlineInShader is set.
        properties.Add("VEC3 _Rotation" + n);
    }

    public override string GetExpressionPrefix(int n)
    {
        // Inlined, a rotateTo of (0, 90, 0) gives "VEC3(0, 1.5708…, 0) * ". Otherwise the text
        // names _Rotation{n}, which Update fills every frame.
        return inlineInShader ? ToString(rotateTo) + " * "
            : "_Rotation" + n + " * ";
    }
}

/// <summary>
/// Awake, Start and Update also run in the editor, so the preview animates outside play mode.
/// </summary>
[ExecuteInEditMode]
public class GpuParticles : MonoBehaviour
{
    public const int MaxColorInterpolations = 4;
    public const int MaxScaleInterpolations = 4;
    public const int MaxRotationInterpolations = 4;
    public const int MaxForceInterpolations = 4;
    
    Mesh m;
    MeshFilter mf;
    MeshRenderer mr;
    Material ma;

    [SerializeField]
    public GpuParticlesMesh[] meshes = new GpuParticlesMesh[1];
    [SerializeField]
    public GpuParticlesPlayMode playMode;
    [SerializeField]
    public GpuParticlesBlendMode blendMode;
    [SerializeField]
    public GpuParticlesCullMode cullMode;
    [SerializeField]
    public GpuParticlesNumberPrecision numberPrecision;
    [SerializeField]
    public Quaternion direction = Quaternion.identity;
    [SerializeField]
    public bool autoPlayOnStart = true;
    [SerializeField]
    public bool fog = true;
    [SerializeField]
    public float angle = 45f;
    [SerializeField]
    public int particleCount = 128;
    [SerializeField]
    public float velocity = 8f;
    [SerializeField]
    public float velocityVariation = 0.5f;
    [SerializeField]
    public GpuParticlesInterpolation velocityInterpolation = GpuParticlesInterpolation.Linear;
    [SerializeField]
    public bool velocityReverse = false;
    [SerializeField]
    public float duration = 5f;
    [SerializeField]
    public float emitVariation = 1f;
    [SerializeField]
    public GpuParticlesColorMode colorMode = GpuParticlesColorMode.Vertex;
    [SerializeField]
    public GpuParticlesVertexColorMode colorVertexMode = GpuParticlesVertexColorMode.RandomPerParticle;
    [SerializeField]
    public Color colorVertexMin = Color.white;
    [SerializeField]
    public Color colorVertexMax = Color.white;
    [SerializeField]
    public GpuParticlesCombineFunctions colorCombine;
    [SerializeField]
    public GpuParticlesColorInterpolation[] colorInterpolations = new GpuParticlesColorInterpolation[MaxColorInterpolations];
    [SerializeField]
    public bool scaleEnabled = false;
    [SerializeField]
    public GpuParticlesCombineFunctions scaleCombine;
    [SerializeField]
    public GpuParticlesScaleInterpolation[] scaleInterpolations = new GpuParticlesScaleInterpolation[MaxScaleInterpolations];
    [SerializeField]
    public bool rotationEnabled = false;
    [SerializeField]
    public GpuParticlesCombineFunctions rotationCombine;
    [SerializeField]
    public GpuParticlesRotationInterpolation[] rotationInterpolations = new GpuParticlesRotationInterpolation[MaxRotationInterpolations];
    [SerializeField]
    public bool forceEnabled = false;
    [SerializeField]
    public GpuParticlesCombineFunctions forceCombine;
    [SerializeField]
    public GpuParticlesForceInterpolation[] forceInterpolations = new GpuParticlesForceInterpolation[MaxForceInterpolations];
    /// <summary>
    /// Update indexes these arrays with the same n as the interpolation arrays, so they need at
    /// least as many entries as those arrays. They must also match the names GetBeginEnd and the
    /// "_Rotation" + n pattern produce.
    /// </summary>
    string[] forceNames = new string[MaxForceInterpolations] { "_Force0", "_Force1", "_Force2", "_Force3" };
    string[] forceBeginNames = new string[MaxForceInterpolations] { "_Force0BeginEnd", "_Force1BeginEnd", "_Force2BeginEnd", "_Force3BeginEnd" };
    string[] rotationNames = new string[MaxRotationInterpolations] { "_Rotation0", "_Rotation1", "_Rotation2", "_Rotation3" };
    string[] rotationBeginNames = new string[MaxRotationInterpolations] { "_Rotation0BeginEnd", "_Rotation1BeginEnd", "_Rotation2BeginEnd", "_Rotation3BeginEnd" };
    [SerializeField]
    public Shader shader;
    [SerializeField]
    public Bounds bounds = new Bounds(Vector3.zero, Vector3.one * 4096f);
    [SerializeField]
    public string expression;

    [HideInInspector]
    public bool isPlaying;
    [HideInInspector]
    public float playTime;
    
    public void Awake()
    {
        // The null checks let the second Awake call from Start reuse the mesh and material instead
        // of allocating new ones.
        if (!m) m = new Mesh();
        mf = gameObject.GetComponent<MeshFilter>() == null ? gameObject.AddComponent<MeshFilter>() : gameObject.GetComponent<MeshFilter>();
        mr = gameObject.GetComponent<MeshRenderer>() == null ? gameObject.AddComponent<MeshRenderer>() : gameObject.GetComponent<MeshRenderer>();
        // The material is built from the shader field, so that field must be set before Awake
        // runs.
        if (!ma) ma = new Material(shader);
        
        // Must come after the mesh exists, because GenerateMesh begins with m.Clear.
        GenerateMesh();

        m.name = "GPU Particles Mesh";
        m.hideFlags = HideFlags.NotEditable;
        m.bounds = bounds;
        
        mf.hideFlags = HideFlags.NotEditable;
        mf.sharedMesh = m;
        
        mr.hideFlags = HideFlags.NotEditable;
        mr.sharedMaterial = ma;
        // Visible right away only in edit mode. In play mode the renderer stays hidden until Play
        // enables it.
        mr.enabled = Application.isEditor && !Application.isPlaying;

        ma.name = "GPU Particles Material";
        ma.hideFlags = HideFlags.NotEditable;
    }

    public void Start()
    {
        // In edit mode this is true, so the Play call below does nothing. In play mode it is
        // false, so Play records playTime and shows the renderer.
        isPlaying = Application.isEditor && !Application.isPlaying;
        // Runs Awake again, which calls GenerateMesh and so rebuilds the mesh with new random
        // values.
        Awake();
        
        if(autoPlayOnStart)
        {
            Play();
        }
    }

    public void Play()
    {
        if(isPlaying == false)
        {
            playTime = Time.time;
            mr.enabled = true;
            isPlaying = true;
        }
    }

    public void Stop()
    {
        if(isPlaying)
        {
            mr.enabled = false;
            isPlaying = false;
        }
    }

    void Update()
    {
        // Play at 3 s with Time.time at 5.5 gives 2.5. In edit mode the wall clock since startup
        // is used, and playTime is ignored.
        var time = Time.time - playTime;
        if(Application.isEditor && !Application.isPlaying)
        {
            time = Time.realtimeSinceStartup;
        }
        // Stop is guarded by isPlaying, so calling it again every later frame has no effect.
        if(playMode == GpuParticlesPlayMode.OneShot && time >= duration)
        {
            Stop();
        }

        if(isPlaying)
        {
            ma.SetFloat("_Duration", duration);
            ma.SetFloat("_Velocity", velocity);
            ma.SetFloat("_ParticleTime", time);

            // Only interpolations that are in use and not inlined need uniforms, because inlined
            // ones are already part of the shader text. Begin 0.2 and end 0.8 are sent as (0.2,
            // 0.8, 0.6).
            for(int n = 0; n < forceInterpolations.Length; ++n)
            {
                var inter = forceInterpolations[n];
                if(inter.use && !inter.inlineInShader)
                {
                    ma.SetVector(forceBeginNames[n], new Vector3(inter.beginAt, inter.endAt, inter.endAt - inter.beginAt));
                    ma.SetVector(forceNames[n], inter.force);
                }
            }

            for(int n = 0; n < rotationInterpolations.Length; ++n)
            {
                var inter = rotationInterpolations[n];
                if(inter.use && !inter.inlineInShader)
                {
                    ma.SetVector(rotationBeginNames[n], new Vector3(inter.beginAt, inter.endAt, inter.endAt - inter.beginAt));
                    ma.SetVector(rotationNames[n], inter.rotateTo * Mathf.Deg2Rad);
                }
            }
        }
    }

    public void GenerateMesh()
    {
        // Clearing first means a smaller particleCount leaves no stale vertices or triangles
        // behind.
        m.Clear();

        var vl = new List<Vector3>();
        var nl = new List<Vector3>();
        var il = new List<int>();
        var cl = new List<Color>();
        var dl = new List<Vector2>();

        // An angle of 45 gives a spread of ±22.5 degrees about X and about Z around the up axis,
        // which is then turned by direction.
        var halfA = angle * 0.5f;
        for(int n = 0; n < meshes.Length; ++n)
        {
            // Each source mesh loads its vs and tr arrays before any of them is picked below.
            meshes[n].LoadMeshData();
        }

        for(int n = 0; n < particleCount; ++n)
        {
            // The integer Random.Range excludes its maximum, so the index runs from 0 to Length -
            // 1.
            var mesh = meshes[Random.Range(0, meshes.Length)];
            
            // With emitVariation 1 the result lies in [0, 1]. With 0.3 it lies in [0, 0.3]. With 0
            // every particle gets 0.
            var emitTime = 1f - Random.Range(1f - emitVariation, 1f);
            // velocityVariation 0.5 gives a factor in [0.5, 1].
            var vv = Random.Range(1f - velocityVariation, 1f);

            var dir = direction * (Quaternion.Euler(Random.Range(-halfA, halfA), 0f, Random.Range(-halfA, halfA)) * Vector3.up);

            for(int i = 0; i < mesh.tr.Length; ++i)
            {
                // Indices are offset by the vertex count before this copy is added. For a 4-vertex
                // quad, the second copy's indices start at 4.
                il.Add(vl.Count + mesh.tr[i]);
            }

            // Every vertex of one copy gets the same emit time, factor and direction, so the copy
            // moves as one particle.
            for(int i = 0; i < mesh.vs.Length; ++i)
            {
                vl.Add(mesh.vs[i]);
                dl.Add(new Vector2(emitTime, vv));
                nl.Add(dir);
            }
            
            // Appends one color per vertex, keeping cl parallel to vl, but only in the vertex
            // color modes. In any other mode cl stays empty.
            GenerateVertexColors(mesh, cl);
        }

        m.vertices = vl.ToArray();
        m.normals = nl.ToArray();
        m.colors = cl.ToArray();
        m.uv1 = dl.ToArray();
        // Triangles are set after vertices because Unity checks the indices against the current
        // vertex count.
        m.triangles = il.ToArray();
        m.bounds = bounds;
    }

    void GenerateVertexColors(GpuParticlesMesh mesh, List<Color> cl)
    {
        switch(colorMode)
        {
            case GpuParticlesColorMode.Vertex:
            case GpuParticlesColorMode.VertexAndInterpolated:
                switch(colorVertexMode)
                {
                    // Both modes pick one color for the whole copy.
                    case GpuParticlesVertexColorMode.Single:
                    case GpuParticlesVertexColorMode.RandomPerParticle:
                        var c = randomColor();
                        for(int i = 0; i < mesh.vs.Length; ++i)
                        {
                            cl.Add(c);
                        }
                        break;
                    
                    case GpuParticlesVertexColorMode.RandomPerVertex:
                        for(int i = 0; i < mesh.vs.Length; ++i)
                        {
                            cl.Add(randomColor());
                        }
                        break;
                }
                break;
        }
    }

    Color randomColor()
    {
        // One t is shared by all four channels. Going from white to black with t = 0.25 gives
        // (0.75, 0.75, 0.75, 1).
        return Color.Lerp(colorVertexMin, colorVertexMax, Random.Range(0f, 1f));
    }
}
