/*
 * Runs one skill as an action. It looks up the executing unit's own SkillAbilityEntity for the
 * skill, or attaches a temporary one when the unit does not hold the skill. It starts a
 * SkillExecution toward the resolved target unit and position, and polls every update for that
 * execution's disposal to end itself. Attack and skill input is passed to the running skill
 * meanwhile.
 */
using ET;

namespace SydaVan
{
    /// <summary>
    /// 让执行单位释放技能，技能执行器销毁后本动作结束（技能提前FinishedAction时仍等到后摇结束，
    /// 连招据此判断）。本动作被外部结束时，也结束仍在执行的技能。
    /// </summary>
    public class ActionExecution_ReleaseSkill : ActionExecutionEntity
    {
        private SkillExecution mSkillExecution;
        private SkillAbilityEntity mTempSkillAbility;
        public ActionReleaseSkill mActionData => mData.mIncomingData as ActionReleaseSkill;

        protected override void Executing()
        {
            var skillData = mActionData.mSkillData;
            // Looks up the unit's own instance by skill Id, so that instance's state (such as its
            // cool-down) is the one used.
            var skillAbility = mExecutor.GetSkillAbility(skillData.Id);
            if (skillAbility == null)
            {
                // 单位未持有的技能（亡语、连招）临时挂一个技能实例
                skillAbility = mTempSkillAbility = Entity.CreateWithParent<SkillAbilityEntity>(mExecutor, skillData);
            }
            // The target unit and position are both resolved from this action's finders against
            // the current ExecData before the skill starts.
            mSkillExecution = skillAbility.CreateSkillExecution(mExecData.GetUnit(mActionData.mTargetUnit),
                mExecData.GetPosition(mExecutor, mActionData.mPositionFinder));
            mSkillExecution.BeginExecute().Coroutine();
        }

        public override void Update(float dt)
        {
            base.Update(dt);
            // Ending hinges on disposal, not on the skill's own finished signal, so the action
            // lasts until the skill execution is destroyed.
            if (mSkillExecution != null && mSkillExecution.IsDisposed)
            {
                mSkillExecution = null;
                EndExecute();
            }
        }

        /// <summary>
        /// Input reaches the skill only while it runs. Once mSkillExecution is cleared, input is
        /// dropped.
        /// </summary>
        public override void InputAttack()
        {
            mSkillExecution?.InputAttack();
        }

        public override void InputSkill(SkillDataObject skillData)
        {
            mSkillExecution?.InputSkill(skillData);
        }

        public override void OnDestroy()
        {
            // If this action is ended from outside first, the skill it started is ended too.
            if (mSkillExecution != null)
            {
                mSkillExecution.EndExecute();
            }
            mSkillExecution = null;
            if (mTempSkillAbility != null)
            {
                // Only the temporary instance is destroyed. A skill the unit already held is left
                // on the unit.
                Entity.Destroy(mTempSkillAbility);
            }
            mTempSkillAbility = null;
            base.OnDestroy();
        }
    }
}
