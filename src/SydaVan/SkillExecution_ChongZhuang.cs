/*
 * Charge skill: the executor turns toward the input point, plays the sound and animation, waits
 * for the animation key point, then spawns the release effect and a collider at the caster. Next
 * it runs the configured move action to completion, waits out the rest of the animation and ends.
 * OnDestroy removes the collider and ends any move still in progress, so interrupting the skill
 * leaves neither behind.
 */
using System;
using ET;
using UnityEngine;

namespace SydaVan
{
    /// <summary>
    /// 技能产生的碰撞体技能（直线碰撞体
    /// </summary>
    [Skill("冲撞", 5, typeof(SkillExecution_ChongZhuang))]
    public class SkillConfig_ChongZhuang : SkillConfigBase
    {
        public ColliderConfig mColliderConfig = new ColliderConfig();

        public Action_MoveToPosition mMoveAction = new Action_MoveToPosition(ActionExcutionReason.SkillRelease);
    }
    
    
    // 冲撞技能执行器
    public class SkillExecution_ChongZhuang : SkillExecution
    {
        SkillConfig_ChongZhuang mSkillConfig;
        ActionExecutionEntity mMoveActionExecution;
        private ColliderEntity mColliderEntity;
        public override void Awake(object initData = null)
        {
            base.Awake(initData);
            mSkillConfig = mSkillAbility.mSkillData.SkillTemplateConfig as SkillConfig_ChongZhuang;
        }
        protected override void Executing()
        {
            AsyncExecuting().Coroutine();
        }
        public async ETTask AsyncExecuting()
        {
            Vector3 dir = mInputPoint - mExecutor.mPosition;
            // Skipped when the input point is the caster's own position, since a zero vector has
            // no direction.
            if (dir != Vector3.zero)
            {
                float rotation = MathHelper.GetRotationByDirection(dir);
                mExecutor.mUnitViewComponent.SetRotation(rotation);
            }

            //播放技能音效 
            if (mSkillAbility.mSkillData.mSkillAudioClip != null)
            {
                AudioManager.Instance.PlaySound(mSkillAbility.mSkillData.mSkillAudioClip);
            }
            // Plays at speed 1, so both waits use the unscaled key point times instead of
            // mAnimationSpeed.
            mExecutor.GetComponent<UnitViewComponent>().PlayAnimation(mSkillAbility.mSkillData.mAnimationType, 1);
            await WaitAsync(mExecutor.mUnitViewComponent.GetAnimKeyPointTime(mSkillAbility.mSkillData.mAnimationType));
            //播放施法特效
            if (mSkillAbility.mSkillData.mSkillReleaseEffect.Enable)
            {
                var effectConfig = mSkillAbility.mSkillData.mSkillReleaseEffect;
                var effectParent = effectConfig.IsAttachUnit ? mExecutor : Entity.Master as Entity;
                var effectEntity = Entity.CreateWithParent<EffectEntity>(effectParent, effectConfig);
                effectEntity.InitEffect(effectConfig, mExecutor, mExecutor, mExecutor.mPosition);
            }

            // The collider hangs off the caster when its effect is attached, otherwise off
            // Entity.Master.
            var colliderEffectParent = mSkillConfig.mColliderConfig.mColliderEffect.IsAttachUnit ? mExecutor : Entity.Master as Entity;
            mColliderEntity = Entity.CreateWithParent<ColliderEntity>(colliderEffectParent, mSkillConfig.mColliderConfig);
            // mExecutor is passed for both unit arguments, and the collider starts at the caster's
            // current position.
            mColliderEntity.InitCollider(mSkillConfig.mColliderConfig, mExecutor,mExecutor, mExecutor.mPosition, mSkillAbility);

            ExecData execData = new ExecData
            {
                mSkillAbilityEntity = mSkillAbility,
                mSkillReleaseUnit = mExecutor,
                mSkillAttackedUnit = mInputTarget,
                mInputPoint = mInputPoint
            };
            // The move comes entirely from the config, and this ExecData supplies the caster,
            // ability, input target and point for it.
            mMoveActionExecution = mSkillConfig.mMoveAction.CreateExecution(execData);
            await mMoveActionExecution.BeginExecute();
            // Cleared once the move finishes, so OnDestroy only ends a move that is still running.
            mMoveActionExecution = null;
            await WaitAsync(mExecutor.mUnitViewComponent.GetAnimKeyPointLeftTime(mSkillAbility.mSkillData.mAnimationType));
            EndExecute();
        }

        // 退出技能释放
        public override void OnDestroy()
        {
            if (mColliderEntity != null)
            {
                // Removes the collider when the executor is destroyed, even in the middle of the
                // charge.
                Entity.Destroy(mColliderEntity);
            }
            mColliderEntity = null;
            if (mMoveActionExecution != null)
            {
                mMoveActionExecution.EndExecute();
            }
            mMoveActionExecution = null;
            base.OnDestroy();
        }
    }
}
