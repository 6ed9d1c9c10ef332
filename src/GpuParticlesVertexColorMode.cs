/*
 * Chooses one vertex color for all particles, or a random color per particle or per vertex.
 */
using System;

public enum GpuParticlesVertexColorMode {
    Single,
    RandomPerParticle,
    RandomPerVertex
}
