namespace LibNoise.Unity
{
    using UnityEngine;

    /// <summary>
    /// A width × height map of values sampled from a generator, turned into a texture through a
    /// gradient.
    /// </summary>
    public class Noise2D
    {
        private int m_width;
        private int m_height;
        private double[,] m_data;
        private float m_borderValue;
        private ModuleBase m_generator;

        public Noise2D(int width, int height, ModuleBase generator)
        {
            this.m_width = width;
            this.m_height = height;
            this.m_data = new double[width, height];
            this.m_generator = generator;
        }

        public ModuleBase Generator
        {
            get
            {
                return this.m_generator;
            }
        }

        /// <summary>
        /// Gets or sets the value kept for the map's border.
        /// </summary>
        public float Border
        {
            get
            {
                return this.m_borderValue;
            }
            set
            {
                this.m_borderValue = value;
            }
        }

        /// <summary>
        /// Samples the plane y = 0, x from left to right and z from top to bottom, so that the corner
        /// pixels take the corners given.
        /// </summary>
        public void GeneratePlanar(double left, double right, double top, double bottom)
        {
            double xStep = (right - left) / (this.m_width - 1);
            double zStep = (bottom - top) / (this.m_height - 1);
            for (int x = 0; x < this.m_width; x++)
            {
                for (int y = 0; y < this.m_height; y++)
                {
                    this.m_data[x, y] = this.m_generator.GetValue(left + x * xStep, 0.0, top + y * zStep);
                }
            }
        }

        /// <summary>
        /// A texture whose every pixel is the gradient's colour for the map's value there.
        /// </summary>
        public Texture2D GetTexture(Gradient gradient, bool mipmap)
        {
            Texture2D texture = new Texture2D(this.m_width, this.m_height);
            for (int x = 0; x < this.m_width; x++)
            {
                for (int y = 0; y < this.m_height; y++)
                {
                    texture.SetPixel(x, y, gradient[this.m_data[x, y]]);
                }
            }
            return texture;
        }
    }
}
