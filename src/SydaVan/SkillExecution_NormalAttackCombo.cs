/*
 * Drives a basic-attack combo in which each step releases the next configured skill as a child
 * execution. Attack input during the current step's window queues the following step. Update
 * advances a timer, starts the queued step once the window elapses, and ends the combo when the
 * child execution has been disposed.
 */
using DG.Tweening;
using ET;
using System;
using UnityEngine;
namespace SydaVan
{
    public class SkillExecution_NormalAttackCombo : SkillExecution
    {
        private SkillConfig_NormalAttackCombo mSkillConfig;
        private int mCurAttackCount;
        private float mAttackTime;
        private bool mIsCombo = false;
        private ActionExecutionEntity mActionExecution;
        private float mCurComboTime;
        public override void Awake(object initData = null)
        {
            base.Awake(initData);
            mSkillConfig = mSkillAbility.mSkillData.SkillTemplateConfig as SkillConfig_NormalAttackCombo;
        }
        public override void Update(float dt)
        {
            base.Update(dt);
            mAttackTime += dt;

            if (mActionExecution != null && mActionExecution.IsDisposed)
            {
                EndExecute();
                return;
            }

            if (mIsCombo && mAttackTime >= mCurComboTime)
            {
                // Pre-increment moves to the next list index before starting it.
                StartSkill(++mCurAttackCount).Coroutine();
            }
        }
        protected override void Executing()
        {
            // An empty list ends at once, since indexing it would throw.
            if (mSkillConfig.mComboList.Count < 1)
            {
                EndExecute();
                return;
            }
            StartSkill(mCurAttackCount).Coroutine();
        }
        private async ETTask StartSkill(int index)
        {
            mAttackTime = 0;
            mIsCombo = false;
            if (mActionExecution != null)
            {
                // Stops the previous step so only one child execution runs at a time.
                mActionExecution.EndExecute();
            }
            ComboSkillItem comboSkill = mSkillConfig.mComboList[index];

            // The window scales with attack speed: a 1.0 s animation with a 0.5 s interval gives
            // speed 2, so a 0.6 s combo time becomes 0.3 s.
            float animSpeed = mExecutor.mUnitViewComponent.GetAnimTotalTime(AnimationType.DefaultAttack) / mExecutor.mAttributeComponent.mAttackInterval;
            mCurComboTime = comboSkill.mComboTime / animSpeed;
            mActionExecution = CreateActionExecutionReleaseSkill(comboSkill.mSkillData, mInputTarget);
            await mActionExecution.BeginExecute();
        }
        public override void InputAttack()
        {
            if (mIsEnded)
            {
                return;
            }
            if (mIsCombo)
            {
                return;
            }
            // Ignores input when no later item exists; with 3 items, input is refused once index 2
            // is playing.
            if (mSkillConfig.mComboList.Count <= mCurAttackCount + 1)
            {
                return;
            }
            if (mAttackTime <= mCurComboTime)
            {
                mIsCombo = true;
            }
        }
        public override void OnDestroy()
        {
            if (mActionExecution != null)
            {
                mActionExecution.EndExecute();
            }
            mActionExecution = null;
            base.OnDestroy();
        }
    }
}
