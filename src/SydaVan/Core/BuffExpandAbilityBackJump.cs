/*
 * Makes the owning unit jump back from whoever hits it. On each pre-damage event the unit turns to
 * face the attacker, the damage is optionally set to zero, and a slide away along the
 * attacker-to-owner line begins. The listener is active from ActivateAbility until EndAbility.
 * During the slide the unit holds a behavior lock and a FroceBody status count, and both are
 * released when the move finishes.
 */
using System;
using ET;
using UnityEngine;

namespace SydaVan.Core {
    /// <summary>
    /// 受击后跳 buff行为
    /// </summary>
    public class BuffExpandAbilityBackJump : BuffExpandAbilityEntity
	{

		private BuffExpandConfigBackJump mBuffConfig {
			get { return mInitData as BuffExpandConfigBackJump; }
		}

		private float mSlideSpeed = 10f;

		public override void ActivateAbility()
		{
			base.ActivateAbility();
			mOwnerUnit.mEventComponent.AddListener(EventTriggerType.PreReceiveDamage, this);
		}

		protected override void EndAbility()
		{
			mOwnerUnit.mEventComponent.RemoveListener(EventTriggerType.PreReceiveDamage, this);
            base.EndAbility();
		}
		
		protected override void ExecEventHandler(string eventType, TriggerDataBase triggerData)
		{
            
			EventTriggerType type = (EventTriggerType)Enum.Parse(typeof(EventTriggerType), eventType);
			switch (type) {
				case EventTriggerType.PreReceiveDamage:
					TriggerDataReceiveDamage damageData = (TriggerDataReceiveDamage)triggerData;
					// The slide is started without awaiting it, so the damage change below still
					// applies to this hit before the move completes.
					Slide(damageData.mAttackUnit).Coroutine();
					if (mBuffConfig.mIngoreDamage) {
						damageData.mDamage = 0;
					}
					break;
			}
		}

		

		private async ETTask Slide(UnitEntity attackUnit) {
			Vector3 delta = mOwnerUnit.mPosition - attackUnit.mPosition;
			float angle = MathHelper.GetRotationByDirection(-delta);
			mOwnerUnit.mUnitViewComponent.SetRotation(angle);
			// With the attacker at (0,0), the owner at (2,0) and length 1, the target is (3,0). If
			// both units stand on the same point, the direction is zero and the target is the
			// current position.
			var pos = mOwnerUnit.mPosition + delta.normalized*mBuffConfig.mLength;
			var action = new Action_MoveToPosition(ActionExcutionReason.Buff);
			action.mTargetPosition = new PositionFinder(ActionExcutionReason.Buff) {
				mPositionFinderType = PositionFinderType.Custom,
				mCustomPosition = pos
			};
			action.mIsCustomSpeed = true;
			action.mCustomMoveSpeed = mSlideSpeed;
			action.mUpdateRotation = false;
			action.mIsImmuneDamage = false;
			action.mEffect = mBuffConfig.mEffect;
			action.mExcutorUnit.mSpecifyUnit = mOwnerUnit;
			var execData = new ExecData() {
				mBuffBindUnit = mOwnerUnit,
				mBuffTriggerUnit = mOwnerUnit,
				mBuffAbilityEntity = mBuffAbility,
			};
			var entity = action.CreateExecution(execData);
			// The lock and the count are raised before the await and lowered after it, so the two
			// must stay paired.
			mOwnerUnit.mBehaviorComponent.AddBehaviorLock();
			mOwnerUnit.mBuffStatusCounts[StatusType.FroceBody]++;
			await entity.BeginExecute();
			mOwnerUnit.mBehaviorComponent.RemoveBehaviorLock();
			mOwnerUnit.mBuffStatusCounts[StatusType.FroceBody]--;
		}
	}
}
