/// <summary>
/// Chooses the particle color source: none, vertex, interpolated, or both.
/// </summary>
public enum GpuParticlesColorMode {
    None = 0,
    Vertex = 1,
    Interpolated = 2,
    VertexAndInterpolated = 3
}
