/*
 * Defines a skill template whose config holds one EventData, along with its executor. The executor
 * plays the release effect, builds one execution from that event data, and awaits it before ending
 * itself.
 */
using System;
using ET;
using UnityEngine;

namespace SydaVan
{
    [Skill("自定义通用技能",2,typeof(SkillExecution_ActionList))]
    public class SkillConfig_ActionList : SkillConfigBase
    {
        protected override string InfoLabel { get; set; } = "通用技能：执行动作列表";
        public EventData mEventData = new EventData(ActionExcutionReason.SkillRelease);
    }

    // 通用技能执行器
    public class SkillExecution_ActionList : SkillExecution
    {
        private SkillConfig_ActionList mSkillConfig;
        public override void Awake(object initData = null)
        {
            base.Awake(initData);
            // Null if the skill's template config is some other type.
            mSkillConfig = mSkillAbility.mSkillData.SkillTemplateConfig as SkillConfig_ActionList;
        }

        public override void OnDestroy()
        {
            // Ends an execution that is still running when the executor is destroyed.
            if (mCurExecutionEntity != null)
            {
                mCurExecutionEntity.EndExecute();
            }
            mCurExecutionEntity = null;
            base.OnDestroy();
        }

        protected ExecutionEntity mCurExecutionEntity;
        protected override void Executing()
        {
            if (mSkillAbility.mSkillData.mSkillReleaseEffect.Enable)
            {
                EffectConfig effectConfig = mSkillAbility.mSkillData.mSkillReleaseEffect;
                // The effect hangs off the caster when it is attached, otherwise off
                // Entity.Master.
                var effectParent = effectConfig.IsAttachUnit ? mExecutor : Entity.Master as Entity;
                var effectEntity = Entity.CreateWithParent<EffectEntity>(effectParent, effectConfig);
                effectEntity.InitEffect(effectConfig, mExecutor, mInputTarget, mInputPoint);
            }
            // This is null for an empty action list, in which case WaitEnd ends the skill at once.
            mCurExecutionEntity= CreateEventExecution(mSkillConfig.mEventData, mExecutor, mInputTarget, mInputPoint);
            WaitEnd().Coroutine();
        }

        private async ETTask WaitEnd()
        {
            if (mCurExecutionEntity != null)
            {
                await mCurExecutionEntity.BeginExecute();
            }
            mCurExecutionEntity = null;
            EndExecute();
        }
    }
}
