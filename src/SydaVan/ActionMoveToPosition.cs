/*
 * Moves the executor in a straight line toward a resolved point, at a custom or attribute speed,
 * optionally capped in length, turning toward it, immune to damage and showing an effect. Each
 * fixed tick steps the rigidbody and ends on arrival or when the distance stops changing;
 * OnDestroy reverses the immunity count, removes the effect and resyncs the navigation agent.
 */
using UnityEngine;
using UnityEngine.UI;
using ET;

namespace SydaVan
{
    [Action("向坐标移动(直线)", 11, typeof(ActionExecution_MoveToPosition))]
    public class Action_MoveToPosition : ActionBase
    {
        public PositionFinder mTargetPosition;
        public bool mIsCustomSpeed;
        public float mCustomMoveSpeed = 1;
        /// <summary>
        /// Only a positive value caps the distance.
        /// </summary>
        public float mMaxLength;

        public bool mUpdateRotation;
        public bool mIsImmuneDamage;

        public EffectConfig mEffect = new EffectConfig();

        public Action_MoveToPosition() { }
        /// <summary>
        /// Only this constructor creates mTargetPosition.
        /// </summary>
        public Action_MoveToPosition(ActionExcutionReason reason) : base(reason)
        {
            mTargetPosition = new PositionFinder(reason);
        }
    }

    public class ActionExecution_MoveToPosition : ActionMotionExecutionEntity
    {
        private Vector3 mDestination;
        private float mLastDistance = float.MaxValue;
        private float mMoveSpeed;
        private bool mIsImmuneDamaged;
        private EffectEntity mEffectEntity;

        public Action_MoveToPosition mActionData => mData.mIncomingData as Action_MoveToPosition;

        protected override void Executing()
        {
            if (mActionData.mIsCustomSpeed)
            {
                mMoveSpeed = mActionData.mCustomMoveSpeed;
            }
            else
            {
                mMoveSpeed = mExecutor.mAttributeComponent[AttributeType.MoveSpeed];
            }
            if (mActionData.mIsImmuneDamage)
            {
                // Counted rather than set, and paired with the decrement in OnDestroy through
                // mIsImmuneDamaged.
                mExecutor.mBuffStatusCounts[StatusType.ImmuneDamage]++;
                mIsImmuneDamaged = true;
            }
            mLastDistance = float.MaxValue;
            mDestination = mExecData.GetPosition(mExecutor, mActionData.mTargetPosition);
            if (mActionData.mMaxLength > 0)
            {
                var distance = mDestination - mExecutor.mPosition;
                if (distance.magnitude > mActionData.mMaxLength)
                {
                    // Example: a target 10 units away with mMaxLength 4 becomes the point 4 units
                    // along the same line.
                    mDestination = mExecutor.mPosition + distance.normalized * mActionData.mMaxLength;
                }
            }
            // Navigation stays off during the straight move; OnDestroy resyncs the agent with
            // ForceSyncAgentPosition.
            mExecutor.mMotionComponent.SetNavEnable(false);
            if (mActionData.mEffect.Enable)
            {
                var effectConfig = mActionData.mEffect;
                // Attached to the executor when IsAttachUnit is set, otherwise parented to
                // Entity.Master; destroyed in OnDestroy.
                mEffectEntity = Entity.CreateWithParent<EffectEntity>(effectConfig.IsAttachUnit ? (Entity)mExecutor : Entity.Master, effectConfig);
                mEffectEntity.InitEffect(effectConfig, mExecutor, mExecutor, mExecutor.mPosition);
            }
        }

        protected override void FixedUpdate(float dt)
        {
            if (mIsEnded)
            {
                return;
            }
            var unitPos = mExecutor.mUnitViewComponent.GetPosition();
            var dxy = mDestination - unitPos;
            // Distances are planar, so height differences do not count.
            dxy.z = 0;
            if (mActionData.mUpdateRotation)
            {
                var rotation = MathHelper.GetRotationByDirection(dxy);
                mExecutor.mUnitViewComponent.SetRotation(rotation);
            }
            // An unchanged distance since the last tick means no progress was made, so the move
            // ends.
            if (dxy.magnitude == mLastDistance)
            {
                EndExecute();
                return;
            }
            mLastDistance = dxy.magnitude;
            // Arrival: speed 5 and dt 0.02 give a 0.1 step, so a remaining 0.08 snaps straight
            // onto the destination.
            if (dxy.magnitude <= mMoveSpeed * dt)
            {
                mExecutor.mUnitViewComponent.SetRigidbodyPosition(mDestination);
                EndExecute();
                return;
            }
            var dest = unitPos + dxy.normalized * mMoveSpeed * dt;
            mExecutor.mUnitViewComponent.SetRigidbodyPosition(dest);
        }

        public void UpdateDest(Vector3 dest)
        {
            // Lets a parent execution retarget the move while it runs, as the keep-distance
            // execution does.
            mDestination = dest;
        }

        public override void OnDestroy()
        {
            if (mIsImmuneDamaged)
            {
                mExecutor.mBuffStatusCounts[StatusType.ImmuneDamage]--;
                mIsImmuneDamaged = false;
            }
            if (mEffectEntity != null)
                Entity.Destroy(mEffectEntity);
            mEffectEntity = null;
            mExecutor.mMotionComponent.ForceSyncAgentPosition();
            base.OnDestroy();
        }
    }
}
