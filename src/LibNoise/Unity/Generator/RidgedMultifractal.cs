namespace LibNoise.Unity.Generator
{
    using System;

    /// <summary>
    /// Octaves of 1 - |n|, squared and weighted by the octave before, for sharp ridges.
    /// </summary>
    public class RidgedMultifractal : ModuleBase
    {
        private double m_frequency = 1.0;
        private double m_lacunarity = 2.0;
        private int m_octaveCount = 6;
        private int m_seed;
        private QualityMode m_quality = QualityMode.Medium;

        public RidgedMultifractal()
            : base(0)
        {
        }

        public RidgedMultifractal(double frequency, double lacunarity, int octaves, int seed, QualityMode quality)
            : base(0)
        {
            this.m_frequency = frequency;
            this.m_lacunarity = lacunarity;
            this.m_octaveCount = octaves;
            this.m_seed = seed;
            this.m_quality = quality;
        }

        public override double GetValue(double x, double y, double z)
        {
            double value = 0.0;
            double weight = 1.0;
            double amplitude = 1.0;
            x *= this.m_frequency;
            y *= this.m_frequency;
            z *= this.m_frequency;
            for (int i = 0; i < this.m_octaveCount; i++)
            {
                // Folding at zero makes a ridge; squaring sharpens it.
                double signal = 1.0 - Math.Abs(Utils.GradientCoherentNoise3D(Utils.MakeInt32Range(x), Utils.MakeInt32Range(y), Utils.MakeInt32Range(z), this.m_seed + i, this.m_quality));
                signal *= signal;
                // Weighted by the octave before, detail stays on the ridges and the valleys stay smooth.
                signal *= weight;
                weight = Math.Min(1.0, Math.Max(0.0, signal * 2.0));
                value += signal * amplitude;
                x *= this.m_lacunarity;
                y *= this.m_lacunarity;
                z *= this.m_lacunarity;
                amplitude /= this.m_lacunarity;
            }
            // The sum is 0 to under 2; this moves it onto -1 to under 1.5.
            return value * 1.25 - 1.0;
        }
    }
}
