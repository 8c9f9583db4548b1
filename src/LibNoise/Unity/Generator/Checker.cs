/*
 * Produces a 3D checkerboard of 1 and -1 by the parity of the floored coordinates.
 */
namespace LibNoise.Unity.Generator
{
    using System;

    public class Checker : ModuleBase
    {
        public Checker()
            : base(0)
        {
        }

        public override double GetValue(double x, double y, double z)
        {
            int ix = (int)Math.Floor(Utils.MakeInt32Range(x));
            int iy = (int)Math.Floor(Utils.MakeInt32Range(y));
            int iz = (int)Math.Floor(Utils.MakeInt32Range(z));

            // Example: (0.5, 1.2, 0) floors to (0, 1, 0), one coordinate is odd, so the result is
            // -1.
            return ((ix & 1) ^ (iy & 1) ^ (iz & 1)) != 0 ? -1.0 : 1.0;
        }
    }
}
