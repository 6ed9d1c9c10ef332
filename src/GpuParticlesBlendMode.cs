    /// <summary>
    /// Picks opaque (0) or transparent (1) blending for GPU particles.
    /// </summary>
    public enum GpuParticlesBlendMode {
        Opaque = 0,
        Transparent = 1
    }
