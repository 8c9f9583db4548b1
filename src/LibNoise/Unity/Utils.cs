namespace LibNoise.Unity
{
    using System;

    /// <summary>
    /// Integer value noise, and the coherent gradient noise that the generators sum.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// Wraps a coordinate into ±2^30, so that flooring it to an int cannot overflow. The period
        /// is even, so each unit cube keeps its parity.
        /// </summary>
        public static double MakeInt32Range(double value)
        {
            return value >= 1073741824.0 || value <= -1073741824.0 ? Math.IEEERemainder(value, 2147483648.0) : value;
        }

        /// <summary>
        /// A value in -1..1 for a lattice point, always the same for the same arguments.
        /// </summary>
        public static double ValueNoise3D(int x, int y, int z, int seed)
        {
            return 1.0 - (IntValueNoise3D(x, y, z, seed) / 1073741824.0);
        }

        private static int IntValueNoise3D(int x, int y, int z, int seed)
        {
            // Primes spread neighbouring points and seeds apart; the polynomial scrambles the bits.
            int n = (1619 * x + 31337 * y + 6971 * z + 1013 * seed) & 0x7fffffff;
            n = (n >> 13) ^ n;
            return (n * (n * n * 60493 + 19990303) + 1376312589) & 0x7fffffff;
        }

        /// <summary>
        /// Gradient noise, about -1..1: zero on every lattice point, with a slope there that the point
        /// hashes to, blended between the eight corners around (x, y, z) by the quality's curve.
        /// </summary>
        public static double GradientCoherentNoise3D(double x, double y, double z, int seed, QualityMode quality)
        {
            int x0 = (int)Math.Floor(x);
            int y0 = (int)Math.Floor(y);
            int z0 = (int)Math.Floor(z);
            double xs = Curve(x - x0, quality);
            double ys = Curve(y - y0, quality);
            double zs = Curve(z - z0, quality);
            double near = Lerp(
                Lerp(GradientNoise3D(x, y, z, x0, y0, z0, seed), GradientNoise3D(x, y, z, x0 + 1, y0, z0, seed), xs),
                Lerp(GradientNoise3D(x, y, z, x0, y0 + 1, z0, seed), GradientNoise3D(x, y, z, x0 + 1, y0 + 1, z0, seed), xs),
                ys);
            double far = Lerp(
                Lerp(GradientNoise3D(x, y, z, x0, y0, z0 + 1, seed), GradientNoise3D(x, y, z, x0 + 1, y0, z0 + 1, seed), xs),
                Lerp(GradientNoise3D(x, y, z, x0, y0 + 1, z0 + 1, seed), GradientNoise3D(x, y, z, x0 + 1, y0 + 1, z0 + 1, seed), xs),
                ys);
            return Lerp(near, far, zs);
        }

        /// <summary>
        /// Low blends linearly, Medium by the cubic S-curve, High by the quintic one, whose slope and
        /// curvature are both zero at the cube's faces.
        /// </summary>
        private static double Curve(double t, QualityMode quality)
        {
            switch (quality)
            {
                case QualityMode.Low: return t;
                case QualityMode.Medium: return t * t * (3.0 - 2.0 * t);
                default: return t * t * t * (t * (t * 6.0 - 15.0) + 10.0);
            }
        }

        private static double Lerp(double a, double b, double t)
        {
            return a + t * (b - a);
        }

        private static double GradientNoise3D(double fx, double fy, double fz, int ix, int iy, int iz, int seed)
        {
            // One of the twelve directions to the edges of a cube, chosen by the lattice point's
            // hash, dotted with the offset from that point.
            int h = (IntValueNoise3D(ix, iy, iz, seed) >> 8) % 12;
            double dx = fx - ix;
            double dy = fy - iy;
            double dz = fz - iz;
            double u = h < 8 ? dx : dy;
            double v = h < 4 ? dy : dz;
            return ((h & 1) == 0 ? u : -u) + ((h & 2) == 0 ? v : -v);
        }
    }
}
