    /// <summary>
    /// Selects whether particle back faces or front faces are culled, or culling is off.
    /// </summary>
    public enum GpuParticlesCullMode {
        Back,
        Front,
        Off
    }
