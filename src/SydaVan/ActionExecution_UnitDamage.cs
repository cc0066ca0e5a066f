/*
 * Applies one hit from the executing unit to a resolved target. The damage value is evaluated, an
 * optional crit is rolled from the attacker's attributes, and the PreReceiveDamage event is raised
 * so listeners can change the amount. Any positive result is then subtracted from HP and shown.
 * The action ends at once in every case.
 */
using UnityEngine;

namespace SydaVan
{
    /// <summary>
    /// 对目标单位造成一次伤害（暴击率与暴击伤害为百分比）
    /// </summary>
    public class ActionExecution_UnitDamage : ActionExecutionEntity
    {
        public ActionUnitDamage mActionData => mData.mIncomingData as ActionUnitDamage;

        protected override void Executing()
        {
            var target = mExecData.GetUnit(mActionData.mTargetUnit);
            // A missing, dead or damage-immune target, or no executor, skips the hit, but the
            // action still ends below.
            if (target != null && mExecutor != null && !target.mIsDead && !target.mIsImmuneDamage)
            {
                var attribute = mExecutor.mAttributeComponent;
                // The evaluated number is truncated toward zero to an int.
                var damage = (int)mExecData.GetNumber(mActionData.mDamageValue, mExecutor, target);
                // CritProbability is read as a percentage. A value of 25 means a roll in [0, 100)
                // falls below it about a quarter of the time. With CanCrit false, no roll is made.
                var isCrit = mActionData.CanCrit && RandomHelper.RandomRange(0f, 100f) < attribute[AttributeType.CritProbability];
                if (isCrit)
                {
                    // CritMultiplier is extra percent on top of the base. For example, 200 damage
                    // with a multiplier of 50 gives 200 × 150 / 100 = 300, using integer division.
                    damage = damage * (100 + attribute[AttributeType.CritMultiplier]) / 100;
                }
                var triggerData = new TriggerDataReceiveDamage
                {
                    mReason = mActionData.mReason,
                    mExecData = mExecData,
                    mAttackUnit = mExecutor,
                    mAttackedUnit = target,
                    mDamage = damage,
                    mIsCrit = isCrit
                };
                target.TriggerEvent(EventTriggerType.PreReceiveDamage, triggerData);
                // 事件监听者可以修改伤害（如置0取消）
                damage = triggerData.mDamage;
                // Zero or negative damage after the event makes no HP change, no number and no hit
                // reaction.
                if (damage > 0)
                {
                    target.mAttributeComponent.AddHP(-damage);
                    ShowBattleInfo.ShowDamage(target.mGroupType, target.mPosition, damage, isCrit);
                    var view = target.mUnitViewComponent.mGameObject.GetComponent<UnitViewBase>();
                    if (view != null)
                    {
                        view.OnHited();
                    }
                }
            }
            // Reached on every path, so the execution always ends in the same call that started
            // it.
            EndExecute();
        }
    }
}
