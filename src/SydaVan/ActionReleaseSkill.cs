/*
 * Configuration of the release-skill action: the skill to release, plus finders for its target
 * unit and its target position. ActionExecution_ReleaseSkill reads them.
 */
namespace SydaVan
{
    [Action("释放技能", 31, typeof(ActionExecution_ReleaseSkill))]
    public class ActionReleaseSkill : ActionBase
    {
        public SkillDataObject mSkillData;
        public UnitFinder mTargetUnit;
        public PositionFinder mPositionFinder;

        /// <summary>
        /// The parameterless constructor leaves both finders null. The reason constructor creates
        /// them with the given reason.
        /// </summary>
        public ActionReleaseSkill() : base() { }
        public ActionReleaseSkill(ActionExcutionReason reason) : base(reason)
        {
            mTargetUnit = new UnitFinder(reason);
            mPositionFinder = new PositionFinder(reason);
        }
    }
}
