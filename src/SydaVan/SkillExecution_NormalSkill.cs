/*
 * Runs one release of a normal skill. Awake reads the skill's template config, and Executing
 * starts AsyncExecuting. That method faces the target, plays the sound and animation, and may
 * start a dash. After the wind-up it delivers the hit through a bullet or directly at a centre
 * point, then waits out the recovery. Affect applies the damage range to each unit found and runs
 * the per-unit and per-point events. OnDestroy ends a dash that is still running.
 */
using ET;
using UnityEngine;

namespace SydaVan
{
    /// <summary>
    /// 常规技能执行器：朝目标播放技能动画（可突进），前摇结束后对目标单位或坐标点造成单体或范围伤害
    /// （可由子弹送达），并执行受击单位与受击点的事件，然后等待后摇
    /// </summary>
    public class SkillExecution_NormalSkill : SkillExecution
    {
        private SkillConfig_NormalSkill mSkillConfig;
        private ActionExecutionEntity mTuJinExecution;

        public override void Awake(object initData = null)
        {
            base.Awake(initData);
            mSkillConfig = mSkillAbility.mSkillData.SkillTemplateConfig as SkillConfig_NormalSkill;
        }

        protected override void Executing()
        {
            AsyncExecuting().Coroutine();
        }

        private async ETTask AsyncExecuting()
        {
            var skillData = mSkillAbility.mSkillData;
            // A target unit wins over the input point, and its position is read now, not when the
            // hit lands.
            var targetPoint = mInputTarget != null ? mInputTarget.mPosition : mInputPoint;
            var dir = targetPoint - mExecutor.mPosition;
            dir.z = 0;
            // When the target sits on the executor the direction is zero, so the current facing is
            // kept instead of turning to angle 0.
            if (dir != Vector3.zero)
            {
                mExecutor.mUnitViewComponent.SetRotation(MathHelper.GetRotationByDirection(dir));
            }
            if (skillData.mSkillAudioClip != null)
            {
                AudioManager.Instance.PlaySound(skillData.mSkillAudioClip);
            }
            PlaySkillAnimation();
            if (mSkillConfig.mIsTuJin)
            {
                // 突进在前摇期间完成
                var keyTime = Mathf.Max(mExecutor.mUnitViewComponent.GetAnimKeyPointTime(skillData.mAnimationType), 0.1f);
                mTuJinExecution = CreateActionExecutionTuJin(mSkillConfig.mTuJinLen, mSkillConfig.mTuJinLen / keyTime);
                mTuJinExecution.BeginExecute().Coroutine();
            }
            await WaitSkillBefore();
            // The execution can be destroyed during the wind-up, and the steps below must not run
            // on it then.
            if (IsDisposed)
            {
                return;
            }

            if (skillData.IsNormalAttack || skillData.IsReleaseWithNormalAttack)
            {
                mExecutor.mAttackComponent.ResetCoolTime();
            }
            if (skillData.mSkillReleaseEffect.Enable)
            {
                var effectConfig = skillData.mSkillReleaseEffect;
                // An attached effect is parented to the executor, any other one to the master
                // entity.
                var effectEntity = Entity.CreateWithParent<EffectEntity>(effectConfig.IsAttachUnit ? mExecutor : Entity.Master as Entity, effectConfig);
                effectEntity.InitEffect(effectConfig, mExecutor, mInputTarget, mInputPoint);
            }
            if (mSkillConfig.mTargetCheckDelayTime > 0)
            {
                await WaitAsync(mSkillConfig.mTargetCheckDelayTime);
            }

            if (mSkillConfig.mBulletConfig.Enable)
            {
                var bullet = Entity.Create<BulletEntity>(mSkillConfig.mBulletConfig);
                // With a bullet, damage waits until the bullet completes and uses the unit and
                // point it reports.
                bullet.OnCompleted = (unit, point) => Affect(unit, point).Coroutine();
                bullet.InitBullet(mSkillConfig.mBulletConfig, mExecutor.GetBulletPosition(), mExecutor, mInputTarget, mInputPoint, mSkillConfig.AffectUnitGroupType);
                bullet.Emit();
            }
            else
            {
                // Self-centred damage uses the executor's position; otherwise the target unit's
                // position, or else the input point.
                var center = mSkillConfig.mIsSelfCenterDamage ? mExecutor.mPosition
                    : mInputTarget != null ? mInputTarget.mPosition : mInputPoint;
                Affect(mInputTarget, center).Coroutine();
            }

            FinishedAction();
            await WaitSkillAfter();
            EndExecute();
        }

        // 对范围内单位造成伤害并执行事件
        private async ETTask Affect(UnitEntity targetUnit, Vector3 point)
        {
            if (mSkillConfig.mDamageAffectDelayTime > 0)
            {
                await WaitAsync(mSkillConfig.mDamageAffectDelayTime);
            }
            var damageRange = mSkillConfig.mDamageRange;
            // The damage shape follows the executor's facing at the moment damage lands, which may
            // differ from its facing at release.
            var rotation = mExecutor.mUnitViewComponent.GetRotation();
            ShowDamageRange(point, rotation, damageRange);
            var units = BattleContext.Instance.GetTargetUnits(damageRange, targetUnit, point, rotation, mSkillConfig.AffectUnitGroupType, mExecutor.mGroupType);
            foreach (var unit in units)
            {
                ExecActionUnitDamage(unit, damageRange.mDamageType, damageRange.mDamageValue, damageRange.mIsCanCrit);
                // Each damaged unit starts its own event execution, using that unit as target and
                // position.
                if (mSkillConfig.mAttackedUnitEventData.ActionList.Count > 0)
                {
                    CreateEventExecution(mSkillConfig.mAttackedUnitEventData, mExecutor, unit, unit.mPosition).BeginExecute().Coroutine();
                }
            }
            if (mSkillConfig.mAttackedPointEventData.ActionList.Count > 0)
            {
                CreateEventExecution(mSkillConfig.mAttackedPointEventData, mExecutor, targetUnit, point).BeginExecute().Coroutine();
            }
        }

        public override void OnDestroy()
        {
            if (mTuJinExecution != null)
            {
                mTuJinExecution.EndExecute();
            }
            mTuJinExecution = null;
            base.OnDestroy();
        }
    }
}
