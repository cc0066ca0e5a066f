/*
 * Plays a single-target basic attack: the executor turns to the target, plays the attack animation
 * and sound, and waits for the animation key point. It then either launches a bullet whose arrival
 * callback applies the hit, or applies the hit at once, and both paths wait out the rest of the
 * animation before ending. The hit spawns the optional point and unit effects, then runs a
 * physical damage action equal to the executor's attack power.
 */
using ET;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SydaVan
{
    public class SkillExecution_NormalAttack : SkillExecution
    {
        private SkillConfig_NormalAttack mSkillConfig;
        public override void Awake(object initData = null)
        {
            base.Awake(initData);
            mSkillConfig = mSkillAbility.mSkillData.SkillTemplateConfig as SkillConfig_NormalAttack;
        }
        protected override void Executing()
        {
            AsyncExecuting().Coroutine();
        }
        public async ETTask AsyncExecuting()
        {
            // Turns only when the positions differ; with equal positions the current facing is
            // kept.
            Vector3 dir = mInputTarget.mPosition - mExecutor.mPosition;
            if (dir != Vector3.zero)
            {
                var rotation = MathHelper.GetRotationByDirection(dir);
                mExecutor.mUnitViewComponent.SetRotation(rotation);
            }
            mExecutor.mUnitViewComponent.PlayAnimation(AnimationType.Attack);
            
            if (mSkillAbility.mSkillData.mSkillAudioClip != null)
            {
                AudioManager.Instance.PlaySound(mSkillAbility.mSkillData.mSkillAudioClip);
            }

            // The hit lands at the animation's key point, so effects and damage line up with the
            // swing.
            await WaitAsync(mExecutor.mUnitViewComponent.GetAnimKeyPointTime(AnimationType.Attack));

            if (mSkillConfig.mIsBullet)
            {
                // The skill ends after the rest of the animation even if the bullet is still
                // flying; HitUnit applies damage whenever the bullet arrives.
                CreateBullet(mSkillConfig.mBulletConfig, mInputTarget, mInputPoint, HitUnit);
                await WaitAsync(mExecutor.mUnitViewComponent.GetAnimKeyPointLeftTime(AnimationType.Attack));
                EndExecute();
            }
            else
            {
                // Melee damage is awaited first, so ending comes after both the damage action and
                // the animation tail.
                await ExecAttack(mInputTarget, mInputPoint);
                await WaitAsync(mExecutor.mUnitViewComponent.GetAnimKeyPointLeftTime(AnimationType.Attack));
                EndExecute();
            }
        }

        private void CreateBullet(BulletConfig bulletConfig, UnitEntity targetUnit, Vector3 position, Action<UnitEntity,Vector3> completed)
        {
            var bullet = Entity.Create<BulletEntity>(bulletConfig);
            bullet.OnCompleted = completed;
            // The bullet starts at the executor's bullet position and affects only the unit group
            // the config allows.
            bullet.InitBullet(bulletConfig, mExecutor.GetBulletPosition(), mExecutor, targetUnit, position, mSkillConfig.AffectUnitGroupType);
            bullet.Emit();
        }

        private void HitUnit(UnitEntity targetUnit, Vector3 point)
        {
            // Called by the bullet on arrival; damage is started without awaiting.
            ExecAttack(targetUnit, point).Coroutine();
        }
        async ETTask ExecAttack(UnitEntity targetUnit, Vector3 point)
        {
            if (mSkillConfig.IsAttackedPointEffect && mSkillConfig.mAttackedPointEffect != null)
            {
                var data = mSkillConfig.mAttackedPointEffect;
                // Effects attach to the target when IsAttachUnit is set, otherwise to
                // Entity.Master; both are placed at the target's current position.
                var entity = Entity.CreateWithParent<EffectEntity>(data.IsAttachUnit ? targetUnit : Entity.Master, data);
                entity.InitEffect(data, mExecutor, targetUnit, targetUnit.mPosition);
            }
            List<UnitEntity> list = new List<UnitEntity> { targetUnit };
            foreach (var item in list)
            {
                if (mSkillConfig.IsAttackedUnitEffect && mSkillConfig.mAttackedUnitEffect != null)
                {
                    var data = mSkillConfig.mAttackedUnitEffect;
                    var entity = Entity.CreateWithParent<EffectEntity>(data.IsAttachUnit ? targetUnit : Entity.Master, data);
                    entity.InitEffect(data, mExecutor, targetUnit, targetUnit.mPosition);
                }

                // Damage equals the executor's AttackPower read at hit time and passed as a
                // constant, physical and able to crit; ExecData records the releaser, the attacked
                // unit, the ability and the execution's input point.
                await new ActionUnitDamage(ActionExcutionReason.SkillRelease)
                {
                    mDamageType = DamageType.Physical,
                    CanCrit = true,
                    mDamageValue = new NumberValue
                    {
                        NumberValueType = NumberValueType.ConstantNumber,
                        ConstantNumber = mExecutor.mAttributeComponent[AttributeType.AttackPower]
                    },
                    mExcutorUnit = { mSpecifyUnit = mExecutor },
                    mTargetUnit = { mSpecifyUnit = item },
                }.CreateExecution(new ExecData
                {
                    mSkillReleaseUnit = mExecutor,
                    mSkillAttackedUnit = item,
                    mSkillAbilityEntity = mSkillAbility,
                    mInputPoint = mInputPoint
                }).BeginExecute();
            }
        }
    }
}
