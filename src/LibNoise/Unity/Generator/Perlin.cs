namespace LibNoise.Unity.Generator
{
    /// <summary>
    /// Octaves of gradient noise, each at lacunarity times the frequency and persistence times the
    /// amplitude of the one before.
    /// </summary>
    public class Perlin : ModuleBase
    {
        private double m_frequency = 1.0;
        private double m_lacunarity = 2.0;
        private double m_persistence = 0.5;
        private int m_octaveCount = 6;
        private int m_seed;
        private QualityMode m_quality = QualityMode.Medium;

        public Perlin()
            : base(0)
        {
        }

        public Perlin(double frequency, double lacunarity, double persistence, int octaves, int seed, QualityMode quality)
            : base(0)
        {
            this.m_frequency = frequency;
            this.m_lacunarity = lacunarity;
            this.m_persistence = persistence;
            this.m_octaveCount = octaves;
            this.m_seed = seed;
            this.m_quality = quality;
        }

        public override double GetValue(double x, double y, double z)
        {
            double value = 0.0;
            double amplitude = 1.0;
            x *= this.m_frequency;
            y *= this.m_frequency;
            z *= this.m_frequency;
            for (int i = 0; i < this.m_octaveCount; i++)
            {
                // Each octave takes the next seed, so that the octaves don't line up.
                double signal = Utils.GradientCoherentNoise3D(Utils.MakeInt32Range(x), Utils.MakeInt32Range(y), Utils.MakeInt32Range(z), this.m_seed + i, this.m_quality);
                value += this.Octave(signal) * amplitude;
                x *= this.m_lacunarity;
                y *= this.m_lacunarity;
                z *= this.m_lacunarity;
                amplitude *= this.m_persistence;
            }
            return value;
        }

        /// <summary>
        /// What an octave adds, before its amplitude: here the noise itself.
        /// </summary>
        protected virtual double Octave(double signal)
        {
            return signal;
        }
    }
}
