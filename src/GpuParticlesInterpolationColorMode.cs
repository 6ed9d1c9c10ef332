/// <summary>
/// Sets the interpolation direction: vertex to color, color to vertex, or color to color.
/// </summary>
public enum GpuParticlesInterpolationColorMode {
    FromVertexToColor,
    FromColorToVertex,
    FromColorToColor
}
