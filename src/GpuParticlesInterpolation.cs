    /// <summary>
    /// Curve choices for GpuParticlesBaseInterpolation.interpolation, which defaults to Linear.
    /// </summary>
    public enum GpuParticlesInterpolation {
        Constant,
        Linear,
        PerSecond,
        Gravity,
        SquareIn,
        SquareOut,
        CubicIn,
        CubicOut,
        QuadIn,
        QuadOut,
        QuintIn,
        QuintOut
    }
