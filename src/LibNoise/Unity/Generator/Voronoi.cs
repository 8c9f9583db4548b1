namespace LibNoise.Unity.Generator
{
    using System;

    /// <summary>
    /// Noise module that outputs Voronoi cells.
    /// </summary>
    /// <remarks>This noise module assigns each Voronoi cell a random
    /// constant value from a coherent-noise function. The <i>distance
    /// displacement</i> is the cell contrast. Increasing the distance displacement
    /// causes each cell to "swell" outwards, and the value at the cell center
    /// differs greatly from the value at the cell edge (producing an abrupt
    /// change).
    /// </remarks>
    public class Voronoi : ModuleBase
    {
        /// <summary>
        /// The seed value.
        /// </summary>
        private int m_seed;
        /// <summary>
        /// If true, the output values will include the distance from the closest seed point.
        /// </summary>
        private bool m_distance;
        /// <summary>
        /// The distance displacement.
        /// </summary>
        private double m_displacement = 1.0;
        /// <summary>
        /// The frequency.
        /// </summary>
        private double m_frequency = 1.0;

        /// <summary>
        /// Initializes a new instance of the <see cref="Voronoi"/> class.
        /// </summary>
        public Voronoi()
            : base(0)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Voronoi"/> class.
        /// </summary>
        /// <param name="frequency">The frequency.</param>
        /// <param name="displacement">The displacement.</param>
        /// <param name="seed">The seed.</param>
        /// <param name="distance">if set to <c>true</c> the output values will include the distance from the closest seed point.</param>
        public Voronoi(double frequency, double displacement, int seed, bool distance)
            : base(0)
        {
            this.Frequency = frequency;
            this.Displacement = displacement;
            this.Seed = seed;
            this.UseDistance = distance;
            this.Seed = seed;
        }

        /// <summary>
        /// Gets or sets the distance displacement (contrast) to apply to Voronoi cells.
        /// </summary>
        /// <remarks>
        /// Setting this value to zero results in a flat texture, where each
        /// Voronoi cell is generated at a constant value; increasing
        /// it results in a more billowed, blobby texture with abrupt changes
        /// between cells.
        /// </remarks>
        public double Displacement
        {
            get
            {
                return this.m_displacement;
            }
            set
            {
                this.m_displacement = value;
            }
        }

        public double Frequency
        {
            get
            {
                return this.m_frequency;
            }
            set
            {
                this.m_frequency = value;
            }
        }

        /// <summary>
        /// Sets or gets the seed value used by the Voronoi cell generator.
        /// </summary>
        public int Seed
        {
            get
            {
                return this.m_seed;
            }
            set
            {
                this.m_seed = value;
            }
        }

        /// <summary>
        /// Gets or sets a boolean value that specifies whether the output value of
        /// this noise module is assigned a random value, or the distance to the
        /// nearest seed point.
        /// </summary>
        /// <remarks>
        /// Setting this value to <b>true</b> assigns each Voronoi cell 
        /// the distance from that cell to the nearest seed point; setting
        /// this value to <b>false</b> assigns each Voronoi cell a random value.
        /// </remarks>
        public bool UseDistance
        {
            get
            {
                return this.m_distance;
            }
            set
            {
                this.m_distance = value;
            }
        }

        /// <summary>
        /// Finds the nearest jittered seed point and returns an optional distance term plus a value
        /// that is constant per seed point.
        /// </summary>
        public override double GetValue(double x, double y, double z)
        {
            // Frequency scales the input, so cells are 1/frequency wide. Frequency 2 gives
            // half-size cells.
            x *= this.m_frequency;
            y *= this.m_frequency;
            z *= this.m_frequency;

            // Positive inputs truncate. Non-positive ones subtract one, so -2.0 gives -3 and 0.0
            // gives -1, one below Math.Floor. The ±2 search still covers the true cell.
            int xInt = (x > 0.0 ? (int)x : (int)x - 1);
            int yInt = (y > 0.0 ? (int)y : (int)y - 1);
            int zInt = (z > 0.0 ? (int)z : (int)z - 1);

            // Starts above any distance the search can produce, so the first seed point always
            // becomes the candidate.
            double minDist = int.MaxValue;
            double xCandidate = 0;
            double yCandidate = 0;
            double zCandidate = 0;

            // Inside each unit cube, there is a seed point at a random position.  Go
            // through each of the nearby cubes until we find a cube with a seed point
            // that is closest to the specified position.
            for (int zCur = zInt - 2; zCur <= zInt + 2; zCur++)
            {
                // Together with the z loop this checks a 5×5×5 block of 125 cells around the
                // point.
                for (int yCur = yInt - 2; yCur <= yInt + 2; yCur++)
                {
                    for (int xCur = xInt - 2; xCur <= xInt + 2; xCur++)
                    {
                        // Calculate the position and distance to the seed point inside of
                        // this unit cube.
                        double xPos = xCur + Utils.ValueNoise3D(xCur, yCur, zCur, this.m_seed);
                        // Distinct seeds per axis. With one seed all three offsets would be equal
                        // and every seed point would lie on its cell's diagonal.
                        double yPos = yCur + Utils.ValueNoise3D(xCur, yCur, zCur, this.m_seed + 1);
                        double zPos = zCur + Utils.ValueNoise3D(xCur, yCur, zCur, this.m_seed + 2);
                        double xDist = xPos - x;
                        double yDist = yPos - y;
                        double zDist = zPos - z;
                        // Squared distance is enough to compare, and the square root is taken only
                        // once for the winner.
                        double dist = xDist * xDist + yDist * yDist + zDist * zDist;

                        // Strict less-than keeps the first point found on ties.
                        if (dist < minDist)
                        {
                            // This seed point is closer to any others found so far, so record
                            // this seed point.
                            minDist = dist;
                            xCandidate = xPos;
                            yCandidate = yPos;
                            zCandidate = zPos;
                        }
                    }
                }
            }

            // Every point sharing a nearest seed floors to the same cell and gets the same
            // displacement term on return. That gives flat cells when UseDistance is off, and with
            // displacement 0 only the distance term is left.
            double value;
            if (this.m_distance)
            {
                // Determine the distance to the nearest seed point.
                double xDist = xCandidate - x;
                double yDist = yCandidate - y;
                double zDist = zCandidate - z;
                // Distance times √3, minus 1. For example, a distance of 0.5 gives 0.5 * 1.732 - 1
                // ≈ -0.134.
                value = (System.Math.Sqrt(xDist * xDist + yDist * yDist + zDist * zDist) * 1.7320508075688772) - 1.0;
            }
            else
            {
                value = 0.0;
            }

            // Return the calculated distance with the displacement value applied.
            return value + (this.m_displacement * Utils.ValueNoise3D(
                                                            (int)Math.Floor(xCandidate),
                                                            (int)Math.Floor(yCandidate),
                                                            (int)Math.Floor(zCandidate),
                                                            0
                                                         ));
        }
    }
}
