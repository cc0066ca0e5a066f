using ET;

namespace SydaVan
{
    /// <summary>
    /// Unit AI. While the battle runs it keeps a target, the nearest opposing unit, chosen again when
    /// it dies. It releases a ready skill or the normal attack when the target is within that skill's
    /// range, and otherwise runs the behaviour actions of its UnitAIDataConfig in turn. It starts
    /// nothing while the behaviour is locked and ends its behaviour when the battle stops.
    /// </summary>
    public class AIComponent : Component
    {
        /// <summary>
        /// The unit the AI is after; null when it has no target.
        /// </summary>
        public UnitEntity mTargetUnit;

        private int mActionIndex;

        public override void Update(float dt)
        {
            var unit = (UnitEntity)Entity;
            var behavior = unit.mBehaviorComponent;
            var battle = BattleContext.Instance;
            if (!unit.mUnitDataObject.IsAIEnable)
            {
                return;
            }
            if (unit.mIsDead || !battle.mIsRunning || !battle.mIsAIEnable)
            {
                if (behavior.mIsCurBehaviorValid)
                {
                    behavior.mCurBehaviorExecution.EndExecute();
                }
                return;
            }
            if (mTargetUnit == null || mTargetUnit.mIsDead)
            {
                // A unit just killed stays in its team list until its own update; wait for that.
                mTargetUnit = battle.FindNearUnit(unit, GroupType.EnemyTeam);
            }
            if (mTargetUnit == null || mTargetUnit.mIsDead || behavior.mIsLocked
                || behavior.mIsCurBehaviorValid && behavior.mCurBehaviorExecution is ActionExecution_ReleaseSkill)
            {
                return;
            }

            SkillAbilityEntity skill = GetReadySkill(unit);
            if (skill != null)
            {
                if (behavior.mIsCurBehaviorValid)
                {
                    behavior.mCurBehaviorExecution.EndExecute();
                }
                Release(unit, skill);
                return;
            }

            var actions = unit.mUnitDataObject.AIData?.mActionList;
            if (!behavior.mIsCurBehaviorValid && unit.mIsEnableMove && actions?.Count > 0)
            {
                ActionBase action = actions[mActionIndex++ % actions.Count];
                behavior.mCurBehaviorExecution = action.CreateExecution(new ExecData { mBehaviorExcutorUnit = unit });
                behavior.mCurBehaviorExecution.BeginExecute().Coroutine();
            }
        }

        /// <summary>
        /// A skill before the normal attack. The normal attack waits for the attack interval and
        /// ignores SkillForbid, as the player's does; other skills wait for their cool-down.
        /// </summary>
        private SkillAbilityEntity GetReadySkill(UnitEntity unit)
        {
            float distance = GameFunction.DistancePointToUnitBorder(unit.mPosition, mTargetUnit);
            for (int i = unit.mSkillList.Count - 1; i >= 0; i--)
            {
                SkillAbilityEntity skill = unit.mSkillList[i];
                bool isReady = skill == unit.mNormalAttackSKill ? unit.mAttackComponent.mCoolTime <= 0 : unit.mIsEnableReleaseSkill;
                if (isReady && skill.mCooldownTime <= 0 && distance <= skill.mSkillData.ReleaseRange)
                {
                    return skill;
                }
            }
            return null;
        }

        private void Release(UnitEntity unit, SkillAbilityEntity skill)
        {
            if (skill == unit.mNormalAttackSKill)
            {
                unit.mAttackComponent.ResetCoolTime();
            }
            unit.mBehaviorComponent.mCurBehaviorExecution = GameFunction.ReleaseSkill(unit, skill, mTargetUnit, mTargetUnit.mPosition);
        }
    }
}
