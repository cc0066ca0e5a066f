/*
 * Pushes the owner away from whoever damages it and briefly locks its behaviour. Activation
 * listens for PreReceiveDamage. Each such event that has an attacker, while the owner is not
 * force-body, starts Slide. Slide runs a custom-speed move to a point mSlideLen beyond the owner,
 * on the line from the attacker, and holds a behaviour lock for mLockTime. mLockCount tracks the
 * locks still held so that EndAbility can release them.
 */
using ET;
using UnityEngine;

namespace SydaVan.Core
{
    /// <summary>
    /// Shared monster buff: a hit slides the unit mSlideLen away from the attacker at mSlideSpeed
    /// and locks its behaviour for mLockTime. A unit with FroceBody is not pushed.
    /// </summary>
    public class BuffExpandAbilityCommon : BuffExpandAbilityEntity
    {
        private BuffExpandConfigCommon mBuffConfig => mInitData as BuffExpandConfigCommon;

        /// <summary>
        /// The number of locks Slide has taken and not yet released; overlapping hits each add one.
        /// </summary>
        private int mLockCount;

        public override void ActivateAbility()
        {
            base.ActivateAbility();
            mOwnerUnit.mEventComponent.AddListener(EventTriggerType.PreReceiveDamage, this);
        }

        protected override void EndAbility()
        {
            mOwnerUnit.mEventComponent.RemoveListener(EventTriggerType.PreReceiveDamage, this);
            // Locks whose timer was dropped with this entity.
            for (; mLockCount > 0; mLockCount--)
            {
                mOwnerUnit.mBehaviorComponent.RemoveBehaviorLock();
            }
            base.EndAbility();
        }

        protected override void ExecEventHandler(string eventType, TriggerDataBase triggerData)
        {
            var damageData = triggerData as TriggerDataReceiveDamage;
            if (damageData?.mAttackUnit == null || mOwnerUnit.mIsForceBody)
            {
                return;
            }
            Slide(damageData.mAttackUnit).Coroutine();
        }

        private async ETTask Slide(UnitEntity attackUnit)
        {
            Vector3 delta = mOwnerUnit.mPosition - attackUnit.mPosition;
            // Z is zeroed so the push stays in the XY plane. If attacker and owner share an XY
            // point, the normalized delta is zero and the target is the owner's own position.
            delta.z = 0;
            var action = new Action_MoveToPosition(ActionExcutionReason.Buff)
            {
                mIsCustomSpeed = true,
                mCustomMoveSpeed = mBuffConfig.mSlideSpeed
            };
            action.mTargetPosition.mPositionFinderType = PositionFinderType.Custom;
            action.mTargetPosition.mCustomPosition = mOwnerUnit.mPosition + delta.normalized * mBuffConfig.mSlideLen;
            action.mExcutorUnit.mSpecifyUnit = mOwnerUnit;
            var execData = new ExecData
            {
                mBuffBindUnit = mOwnerUnit,
                mBuffTriggerUnit = attackUnit,
                mBuffAbilityEntity = mBuffAbility
            };
            action.CreateExecution(execData).BeginExecute().Coroutine();

            mOwnerUnit.mBehaviorComponent.AddBehaviorLock();
            // The count goes up only after the lock is taken, so EndAbility releases exactly the
            // locks whose wait has not finished.
            mLockCount++;
            await WaitAsync(mBuffConfig.mLockTime);
            mLockCount--;
            mOwnerUnit.mBehaviorComponent.RemoveBehaviorLock();
        }
    }
}
