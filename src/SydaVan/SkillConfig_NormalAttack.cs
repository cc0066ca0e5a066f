/*
 * Editor-facing configuration for a single-target basic attack, registered with its execution type
 * through the Skill attribute; the boolean flags choose whether the bullet and each hit effect are
 * used.
 */
using UnityEngine;
namespace SydaVan
{
    [Skill("常规单体普攻", 3, typeof(SkillExecution_NormalAttack))]
    public class SkillConfig_NormalAttack : SkillConfigBase
    {
        protected override string InfoLabel { get; set; } = "普通攻击，对目标单位攻击";
        protected override bool IsFixedTargetSelect => true;
        public BulletConfig mBulletConfig = new BulletConfig();
        public EffectConfig mAttackedPointEffect = new EffectConfig();
        public EffectConfig mAttackedUnitEffect = new EffectConfig();
        public bool mIsBullet = false;
        public bool IsAttackedPointEffect = false;
        public bool IsAttackedUnitEffect = false;
    }
}
