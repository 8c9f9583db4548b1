namespace LibNoise.Unity.Operator
{
    /// <summary>
    /// Outputs the sum of its two source modules.
    /// </summary>
    public class Add : ModuleBase
    {
        public Add(ModuleBase lhs, ModuleBase rhs)
            : base(2)
        {
            this.m_modules[0] = lhs;
            this.m_modules[1] = rhs;
        }

        public override double GetValue(double x, double y, double z)
        {
            return this.m_modules[0].GetValue(x, y, z) + this.m_modules[1].GetValue(x, y, z);
        }
    }
}
