/// <summary>
/// Says whether GPU particles loop (0) or play once (1).
/// </summary>
public enum GpuParticlesPlayMode {
    Loop = 0,
    OneShot = 1
}
