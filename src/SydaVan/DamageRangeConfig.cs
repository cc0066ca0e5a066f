/*
 * Gives the shape and size of a damage area, plus the damage type, amount and whether it can crit.
 */
namespace SydaVan
{
    /// <summary>
    /// 伤害范围与伤害数值
    /// </summary>
    public class DamageRangeConfig : ExcutionReason
    {
        public DamageRangeType mDamageRangeType;
        public float mMinRange;
        public float mMaxRange = 1;
        public float mAngel = 90;

        public DamageType mDamageType;
        /// <summary>
        /// By default the damage comes from the built-in S1XAttack formula.
        /// </summary>
        public NumberValue mDamageValue = new NumberValue
        {
            NumberValueType = NumberValueType.BuiltInFormula,
            BuiltInFormulaType = BuiltInFormulaType.S1XAttack
        };
        public bool mIsCanCrit = true;

        public DamageRangeConfig() { }
        public DamageRangeConfig(ActionExcutionReason reason) : base(reason) { }
    }
}
