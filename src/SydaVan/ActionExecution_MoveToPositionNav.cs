/*
 * Moves the executing unit toward a position resolved from the action's PositionFinder. When the
 * unit's motion component has navigation enabled, the NavMeshAgent2D drives the unit and the move
 * ends once the agent has no path. Otherwise FixedUpdate steps the rigidbody in a straight line
 * and snaps it onto the destination on arrival. Damage immunity, when the action asks for it, is a
 * counted status held from Executing until OnDestroy.
 */
using UnityEngine;

namespace SydaVan
{
    /// <summary>
    /// 向坐标移动：单位启用寻路时由NavMeshAgent2D移动，否则直线移动；到达后结束
    /// </summary>
    public class ActionExecution_MoveToPositionNav : ActionMotionExecutionEntity
    {
        private Vector3 mDestination;
        private float mMoveSpeed;
        private bool mIsImmuneDamaged;
        private NavMeshAgent2D mAgent;

        public Action_MoveToPositionNav mActionData => mData.mIncomingData as Action_MoveToPositionNav;

        protected override void Executing()
        {
            // The speed is fixed once, when the move starts. A MoveSpeed change during the move
            // does not alter it.
            mMoveSpeed = mActionData.mIsCustomSpeed ? mActionData.mCustomMoveSpeed : mExecutor.mAttributeComponent[AttributeType.MoveSpeed];
            if (mActionData.mIsImmuneDamage)
            {
                // This increment is undone in OnDestroy. The flag makes sure the decrement happens
                // once, and only if the increment happened.
                mExecutor.mBuffStatusCounts[StatusType.ImmuneDamage]++;
                mIsImmuneDamaged = true;
            }
            if (mExecutor.mMotionComponent.IsEnableNav)
            {
                // When mAgent stays null, both FixedUpdate and UpdateDest treat the move as
                // straight-line.
                mAgent = mExecutor.mMotionComponent.mNavMeshAgent;
                mAgent.speed = mMoveSpeed;
            }
            mExecutor.mUnitViewComponent.PlayAnimation(AnimationType.Move, 1f);
            UpdateDest(mExecData.GetPosition(mExecutor, mActionData.mTargetPosition));
        }

        /// <summary>
        /// Can be called again during the move to retarget. The agent gets a new path, or the
        /// straight-line mover a new end point.
        /// </summary>
        public void UpdateDest(Vector3 dest)
        {
            mDestination = dest;
            if (mAgent != null)
            {
                mAgent.SetDestination(dest);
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
            // The offset is flattened to the plane, so both the distance check and the facing
            // ignore z.
            dxy.z = 0;
            if (mActionData.mUpdateRotation && dxy != Vector3.zero)
            {
                mExecutor.mUnitViewComponent.SetRotation(MathHelper.GetRotationByDirection(dxy));
            }
            // With an agent, the move ends when the agent has no path left. Without one, it ends
            // when the remaining distance fits in one step. For example, with speed 2 and dt 0.02
            // the step is 0.04, so 0.03 left ends the move.
            if (mAgent != null ? !mAgent.hasPath : dxy.magnitude <= mMoveSpeed * dt)
            {
                if (mAgent == null)
                {
                    // Snaps exactly onto the destination rather than overshooting by the rest of
                    // the step.
                    mExecutor.mUnitViewComponent.SetRigidbodyPosition(unitPos + dxy);
                }
                EndExecute();
                return;
            }
            if (mAgent == null)
            {
                // Moves one step of speed × dt along the unit direction toward the destination.
                mExecutor.mUnitViewComponent.SetRigidbodyPosition(unitPos + dxy.normalized * mMoveSpeed * dt);
            }
        }

        public override void OnDestroy()
        {
            if (mIsImmuneDamaged)
            {
                mExecutor.mBuffStatusCounts[StatusType.ImmuneDamage]--;
                mIsImmuneDamaged = false;
            }
            if (mAgent != null)
            {
                // Clears the agent's path so the unit stops once the action is gone, however the
                // action ended.
                mAgent.ResetPath();
            }
            mAgent = null;
            base.OnDestroy();
        }
    }
}
