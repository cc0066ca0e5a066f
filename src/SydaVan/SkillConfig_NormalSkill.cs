/*
 * Configuration for a general skill aimed at a unit or a point, with an optional bullet, a damage
 * area, hit events, a dash option and two delays that default to zero.
 */
namespace SydaVan
{
    [Skill("常规技能", 2, typeof(SkillExecution_NormalSkill))]
    public class SkillConfig_NormalSkill : SkillConfigBase
    {
        protected override string InfoLabel { get; set; } = "普通技能，对目标单位或坐标点释放技能，造成单体或范围伤害";
        /// <summary>
        /// True only when the bullet is disabled and the damage range type is anything other than
        /// Circle.
        /// </summary>
        public bool IsShow_mIsSelfCenterDamage => !mBulletConfig.Enable && mDamageRange.mDamageRangeType != DamageRangeType.Circle;
        public BulletConfig mBulletConfig = new BulletConfig();
        public DamageRangeConfig mDamageRange = new DamageRangeConfig(ActionExcutionReason.SkillRelease);
        public EventData mAttackedUnitEventData = new EventData(ActionExcutionReason.SkillRelease);
        public EventData mAttackedPointEventData = new EventData(ActionExcutionReason.SkillRelease);
        public bool mIsSelfCenterDamage;
        public bool mIsTuJin;
        public float mTuJinLen = 0.5f;
        public float mTargetCheckDelayTime = 0;
        public float mDamageAffectDelayTime = 0f;
    }
}
