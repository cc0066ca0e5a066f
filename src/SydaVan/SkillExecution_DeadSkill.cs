/*
 * Runs a death skill. It fires the configured follow-up skill without waiting for it and makes the
 * executor immune to damage. It then waits the configured delay if that delay is positive, deletes
 * the unit and ends. OnDestroy ends any nested execution it holds and lifts the immunity.
 */
using DG.Tweening;
using ET;
using System;
using UnityEngine;
namespace SydaVan
{
    public class SkillExecution_DeadSkill : SkillExecution
    {
        private SkillConfig_DeadSkill mSkillConfig;
        private SkillExecution mSkillExecution;
        public override void Awake(object initData = null)
        {
            base.Awake(initData);
            mSkillConfig = mSkillAbility.mSkillData.SkillTemplateConfig as SkillConfig_DeadSkill;
        }
        protected override void Executing()
        {
            AsyncExecuting().Coroutine();
        }
        public async ETTask AsyncExecuting()
        {
            ReleaseSkill();
            // Immunity is a counter, so this increment pairs with the decrement in OnDestroy and
            // leaves other immunity sources untouched.
            mExecutor.mBuffStatusCounts[StatusType.ImmuneDamage]++;
            if (mSkillConfig.mDeleteUnitDelayTime > 0)
            {
                await WaitAsync(mSkillConfig.mDeleteUnitDelayTime);
            }
            mExecutor.OnDelete();
            EndExecute();
        }
        public override void OnDestroy()
        {
            if (mSkillExecution != null)
            {
                mSkillExecution.EndExecute();
            }
            mSkillExecution = null;
            mExecutor.mBuffStatusCounts[StatusType.ImmuneDamage]--;
            base.OnDestroy();
        }

        private void ReleaseSkill()
        {
            CreateActionExecutionReleaseSkill(mSkillConfig.mSkillData, mExecutor).BeginExecute().Coroutine();
        }
    }
}
