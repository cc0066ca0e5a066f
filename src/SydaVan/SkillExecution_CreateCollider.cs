/*
 * Collider skill: the executor turns toward the input point, plays the animation and sound, and
 * waits for the animation key point. It then starts the cooldown, resets the attack cooldown for
 * normal attacks, and spawns one collider per CreateConfig entry in list order, each after its own
 * delay and with its own angle offset. Afterwards it waits out the rest of the animation and ends.
 */
using System;
using System.Collections.Generic;
using ET;
using UnityEngine;

namespace SydaVan
{
    /// <summary>
    /// 技能产生的碰撞体技能
    /// </summary>
    [Skill("创建碰撞体", 2, typeof(SkillExecution_CreateCollider))]
    public class SkillConfig_CreateCollider : SkillConfigBase
    {
        protected override string InfoLabel { get; set; }
        
        public ColliderConfig mColliderConfig;

        public PositionFinder mPositionFinder;
        
        public List<CreateConfig> mCollders;
    }
    
    
    // 创建碰撞体技能执行器
    public class SkillExecution_CreateCollider : SkillExecution
    {
        SkillConfig_CreateCollider mSkillConfig;
        public override void Awake(object initData = null)
        {
            base.Awake(initData);
            mSkillConfig = mSkillAbility.mSkillData.SkillTemplateConfig as SkillConfig_CreateCollider;
        }
        protected override void Executing()
        {
            AsyncExecuting().Coroutine();
        }
        public async ETTask AsyncExecuting()
        {
            Vector3 dir = mInputPoint - mExecutor.mPosition;
            if (dir != Vector3.zero)
            {
                float rotation = MathHelper.GetRotationByDirection(dir);
                mExecutor.mUnitViewComponent.SetRotation(rotation);
            }
            mExecutor.GetComponent<UnitViewComponent>().PlayAnimation(mSkillAbility.mSkillData.mAnimationType, 1);
            //播放技能音效
            if (mSkillAbility.mSkillData.mSkillAudioClip != null)
            {
                AudioManager.Instance.PlaySound(mSkillAbility.mSkillData.mSkillAudioClip);
            }
            await WaitAsync(mExecutor.mUnitViewComponent.GetAnimKeyPointTime(mSkillAbility.mSkillData.mAnimationType));
            // The executor may be destroyed during the wait, and returning here keeps a cancelled
            // skill from starting its cooldown or spawning colliders.
            if (IsDisposed)
                return;
            
            // The cooldown is set at the key point, not when the skill input arrives.
            mSkillAbility.mCooldownTime = mSkillAbility.mSkillData.ColdTime;
            //如果是普通攻击，重置普通攻击的cd时间，并且切换攻速为普通攻击
            if (mSkillAbility.mSkillData.IsNormalAttack|| mSkillAbility.mSkillData.IsReleaseWithNormalAttack)
            {
                mExecutor.mAttackComponent.ResetCoolTime();
            }
            
            await CeateCollider();
            await WaitAsync(mExecutor.mUnitViewComponent.GetAnimKeyPointLeftTime(mSkillAbility.mSkillData.mAnimationType));
            EndExecute();
        }

        private async ETTask CeateCollider()
        {
            // Delays add up because each wait follows the previous spawn: delays of 0, 0.2 and 0.2
            // spawn at 0, 0.2 and 0.4 after the key point.
            foreach (CreateConfig create in mSkillConfig.mCollders)
            {
                if (create.mDelayTime > 0)
                {
                    await WaitAsync(create.mDelayTime);
                }
                
                // Stops spawning if the executor was destroyed during a delay.
                if (IsDisposed)
                    break;
                //播放施法特效
                if (mSkillAbility.mSkillData.mSkillReleaseEffect.Enable)
                {
                    EffectConfig effectConfig = mSkillAbility.mSkillData.mSkillReleaseEffect;
                    // The release effect's angle offset is overwritten with this entry's offset
                    // before the effect is created.
                    effectConfig.EffectDirection.mAngelOffset = create.mOffsetAngel;
                    var effectParent = effectConfig.IsAttachUnit ? mExecutor : Entity.Master as Entity;
                    var effectEntity = Entity.CreateWithParent<EffectEntity>(effectParent, effectConfig);
                    effectEntity.InitEffect(effectConfig, mExecutor, mExecutor, mExecutor.mPosition);
                }

                var colliderConfig = mSkillConfig.mColliderConfig;
                colliderConfig.mColliderEffect.EffectDirection.mAngelOffset = create.mOffsetAngel;
                var colliderEffectParent = colliderConfig.mColliderEffect.IsAttachUnit
                    ? mExecutor
                    : Entity.Master as Entity;
                ColliderEntity collider = Entity.CreateWithParent<ColliderEntity>(colliderEffectParent, mSkillConfig.mColliderConfig);
                // The spawn position is found again for each entry, from the position finder,
                // caster, input target and input point.
                var pos = GameFunction.GetPosition(mSkillConfig.mPositionFinder, mExecutor, mInputTarget, mInputPoint);
                collider.InitCollider(colliderConfig, mExecutor,mExecutor, pos, mSkillAbility);
            }
        }
    }
}
