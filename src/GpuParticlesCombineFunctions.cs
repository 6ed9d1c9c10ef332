    /// <summary>
    /// Selects whether particle values combine by addition or by multiplication.
    /// </summary>
    public enum GpuParticlesCombineFunctions {
        Add = 0,
        Mul = 1
    }
