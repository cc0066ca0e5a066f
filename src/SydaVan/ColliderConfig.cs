/*
 * Holds the settings of a skill collider: its effect, a circle-shaped damage range for skill
 * release, and a travel speed.
 */
namespace SydaVan
{
    /// <summary>
    /// 碰撞体配置：特效（附着单位时随单位移动，否则沿特效方向飞行）、伤害范围与伤害
    /// </summary>
    public class ColliderConfig
    {
        public EffectConfig mColliderEffect = new EffectConfig();
        public DamageRangeConfig mDamageRange = new DamageRangeConfig(ActionExcutionReason.SkillRelease)
        {
            mDamageRangeType = DamageRangeType.Circle
        };
        public float mMoveSpeed;
    }
}
