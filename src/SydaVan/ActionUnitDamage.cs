/*
 * Configuration of the unit-damage action: a finder for the target, a damage number and whether
 * the hit may crit. ActionExecution_UnitDamage reads them.
 */
namespace SydaVan
{
    [Action("单位伤害", 30, typeof(ActionExecution_UnitDamage))]
    public class ActionUnitDamage : ActionBase
    {
        public UnitFinder mTargetUnit;
        public DamageType mDamageType;
        public NumberValue mDamageValue = new NumberValue();
        public bool CanCrit;

        /// <summary>
        /// The parameterless constructor leaves mTargetUnit null, while mDamageValue is always
        /// created by its initializer.
        /// </summary>
        public ActionUnitDamage() : base() { }
        public ActionUnitDamage(ActionExcutionReason reason) : base(reason)
        {
            mTargetUnit = new UnitFinder(reason);
        }
    }
}
