namespace LibNoise.Unity.Generator
{
    using System;

    /// <summary>
    /// Perlin noise with each octave folded to 2|n| - 1, for puffy, cloud-like noise.
    /// </summary>
    public class Billow : Perlin
    {
        public Billow()
        {
        }

        protected override double Octave(double signal)
        {
            return 2.0 * Math.Abs(signal) - 1.0;
        }
    }
}
