namespace LibNoise.Unity
{
    using UnityEngine;

    /// <summary>
    /// Base of every noise module: a value for each point in space, from its source modules.
    /// </summary>
    public abstract class ModuleBase
    {
        /// <summary>
        /// The source modules, as many as the subclass asks for.
        /// </summary>
        protected ModuleBase[] m_modules;

        protected ModuleBase(int count)
        {
            this.m_modules = new ModuleBase[count];
        }

        public abstract double GetValue(double x, double y, double z);

        public double GetValue(Vector3 coordinate)
        {
            return this.GetValue(coordinate.x, coordinate.y, coordinate.z);
        }
    }
}
