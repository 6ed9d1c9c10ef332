    /// <summary>
    /// Picks high, medium or low number precision, numbered 0 to 2.
    /// </summary>
    public enum GpuParticlesNumberPrecision {
        High = 0,
        Medium = 1,
        Low = 2
    }
