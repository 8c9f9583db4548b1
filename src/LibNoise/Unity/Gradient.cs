namespace LibNoise.Unity
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Colours set at positions on the noise's range, blended linearly between them and held past
    /// the ends.
    /// </summary>
    public class Gradient
    {
        private SortedList<double, Color> m_points = new SortedList<double, Color>();

        /// <summary>
        /// One colour across -1..1.
        /// </summary>
        public Gradient(Color color)
        {
            this[-1.0] = color;
            this[1.0] = color;
        }

        /// <summary>
        /// Black at -1 to white at 1.
        /// </summary>
        public static Gradient Grayscale
        {
            get
            {
                Gradient gradient = new Gradient(Color.white);
                gradient[-1.0] = Color.black;
                return gradient;
            }
        }

        public Color this[double position]
        {
            get
            {
                IList<double> keys = this.m_points.Keys;
                IList<Color> colors = this.m_points.Values;
                int i = 0;
                while (i < keys.Count && keys[i] < position)
                {
                    i++;
                }
                if (i == 0)
                {
                    return colors[0];
                }
                if (i == keys.Count)
                {
                    return colors[i - 1];
                }
                float t = (float)((position - keys[i - 1]) / (keys[i] - keys[i - 1]));
                return colors[i - 1] * (1 - t) + colors[i] * t;
            }
            set
            {
                this.m_points[position] = value;
            }
        }
    }
}
