/*
 * Moves a skill collider and damages each unit in its range once. InitCollider stores the config,
 * creator, skill and start point and fixes the travel rotation from the effect direction. It then
 * either shows the effect or, when there is no effect resource, schedules Remove after the
 * auto-destroy time. Until InitCollider has run, Update returns right after base.Update. After
 * that it moves the point with the creator or along the rotation, asks BattleContext for targets,
 * and starts one damage action for each unit not hit before.
 */
using System.Collections.Generic;
using ET;
using UnityEngine;

namespace SydaVan
{
    /// <summary>
    /// 技能碰撞体：显示碰撞特效，每帧对伤害范围内尚未击中过的单位造成一次伤害。
    /// 特效附着单位时以单位为中心，否则从创建点沿特效方向以mMoveSpeed移动。
    /// 特效自动销毁时碰撞体一起销毁（没有特效资源时按同样的时间销毁）。
    /// </summary>
    public class ColliderEntity : EffectEntity
    {
        private ColliderConfig mColliderConfig;
        private UnitEntity mCreatorUnit;
        private SkillAbilityEntity mSkillAbility;
        private Vector3 mPosition;
        private float mRotation;
        private readonly List<UnitEntity> mHitUnits = new List<UnitEntity>();

        public void InitCollider(ColliderConfig colliderConfig, UnitEntity creatorUnit, UnitEntity targetUnit, Vector3 position, SkillAbilityEntity skillAbility)
        {
            mColliderConfig = colliderConfig;
            mCreatorUnit = creatorUnit;
            mSkillAbility = skillAbility;
            mPosition = position;
            var effectConfig = colliderConfig.mColliderEffect;
            // The rotation is set only here, so Update keeps moving a detached collider along it
            // even if the creator turns later.
            mRotation = GameFunction.GetDirectionRotation(effectConfig.EffectDirection, creatorUnit, targetUnit, position);
            if (effectConfig.EffectRes != null)
            {
                InitEffect(effectConfig, creatorUnit, targetUnit, position);
            }
            else if (effectConfig.IsAutoDestory)
            {
                StartSchedulerOnce(Remove, effectConfig.AutoDestoryTime);
            }
        }

        public override void Update(float dt)
        {
            base.Update(dt);
            if (mColliderConfig == null || IsDisposed)
            {
                return;
            }
            if (mColliderConfig.mColliderEffect.IsAttachUnit)
            {
                mPosition = mCreatorUnit.mPosition;
            }
            else if (mColliderConfig.mMoveSpeed > 0)
            {
                // Each frame covers speed times dt along the unit vector of mRotation; for
                // example, speed 5 at dt 0.02 moves 0.1 units.
                mPosition += MathHelper.GetDirectionByRotation(mRotation).normalized * mColliderConfig.mMoveSpeed * dt;
                if (mEffectObj != null)
                {
                    // Only X and Y follow the collider; the effect keeps its own Z layer.
                    mEffectObj.transform.position = new Vector3(mPosition.x, mPosition.y, mEffectObj.transform.position.z);
                }
            }
            var damageRange = mColliderConfig.mDamageRange;
            var units = BattleContext.Instance.GetTargetUnits(damageRange, null, mPosition, mRotation,
                mSkillAbility.mSkillData.SkillTemplateConfig.AffectUnitGroupType, mCreatorUnit.mGroupType);
            foreach (var unit in units)
            {
                // mHitUnits is only ever added to, so a unit that stays in range or comes back is
                // damaged once per collider.
                if (mHitUnits.Contains(unit))
                {
                    continue;
                }
                mHitUnits.Add(unit);
                // Nothing waits for the damage action, so all hits found in one frame start within
                // the same Update.
                new ActionUnitDamage(ActionExcutionReason.SkillRelease)
                {
                    mDamageType = damageRange.mDamageType,
                    CanCrit = damageRange.mIsCanCrit,
                    mDamageValue = damageRange.mDamageValue,
                    mExcutorUnit = { mSpecifyUnit = mCreatorUnit },
                    mTargetUnit = { mSpecifyUnit = unit },
                }.CreateExecution(new ExecData
                {
                    mSkillReleaseUnit = mCreatorUnit,
                    mSkillAttackedUnit = unit,
                    mSkillAbilityEntity = mSkillAbility,
                    mInputPoint = mPosition
                }).BeginExecute().Coroutine();
            }
        }
    }
}
