/*
 * Names the unit an action uses: a unit set directly, or a choice from the execution data for each
 * execution reason.
 */
namespace SydaVan
{
    /// <summary>
    /// 单位查找：指定单位，或按执行原因从ExecData中选取
    /// </summary>
    public class UnitFinder : ExcutionReason
    {
        public UnitEntity mSpecifyUnit;
        public SkillReleaseSelectUnitType mSkillReleaseSelectUnitType;
        public BehaviorSelectUnitType mBehaviorSelectUnitType;
        public BuffSelectUnitType mBuffSelectUnitType;

        public UnitFinder() { }
        public UnitFinder(ActionExcutionReason reason) : base(reason) { }
    }
}
