/*
 * Keeps the executor at a set gap from its AI target: each fixed tick it recomputes a spot on a
 * ring around the target, turned by a random angle, and steers a child straight-line or navmesh
 * move execution there while facing the target. The child is created lazily when the destination
 * differs from the current position, cleared when it finishes, and ended in OnDestroy. The run
 * ends when the target is lost, movement is disabled, or an optional time limit runs out.
 */
using System;
using UnityEngine;
using ET;

namespace SydaVan
{
    [Action("保持距离", 9, typeof(ActionExecution_KeepDistance))]
    public class Action_KeepDistance : ActionBase
    {
        /// <summary>
        /// Gap between the two units' edges; UpdateDest adds both radii.
        /// </summary>
        public float mDistance = 10f;
        /// <summary>
        /// Only a value above 0 starts a time limit; the default -1 runs without one.
        /// </summary>
        public float mContinueTime = -1;

        public Action_KeepDistance() : base() { }
        public Action_KeepDistance(ActionExcutionReason reason) : base(reason) { }
    }

    public class ActionExecution_KeepDistance : ActionMotionExecutionEntity
    {
        private Vector3 mDestination = Vector3.zero;
        private float mOffsetAngel = 20;

        private Action_KeepDistance mActionData => mData.mIncomingData as Action_KeepDistance;

        protected override void Executing()
        {
            // Picked once per run, so the approach angle around the target stays fixed for this
            // execution.
            mOffsetAngel = RandomHelper.RandomRange(-20, 20);
            if (mActionData.mContinueTime > 0)
            {
                mContiuneTime = mActionData.mContinueTime;
                // An interval-0 scheduler counts down by the battle time delta, e.g. 3 seconds at
                // 0.02 per call ends after about 150 calls.
                StartScheduler(() =>
                {
                    mContiuneTime -= BattleContext.Instance.mTimeDelta;
                    if (mContiuneTime <= 0)
                    {
                        EndExecute();
                    }
                }, 0);
            }
            // Sets the first destination right away instead of waiting for the next fixed tick.
            UpdateDest();
        }

        private float mContiuneTime;

        /// <summary>
        /// At most one of these two children is set at a time; CreateExecution picks by whether the
        /// executor can navigate.
        /// </summary>
        private ActionExecution_MoveToPositionNav mExecutionNav;

        private ActionExecution_MoveToPosition mExecution;

        private void CreateExecution()
        {
            var targetUnit = mExecutor.mAIComponent.mTargetUnit;
            if (mExecutor.mMotionComponent.IsEnableNav)
            {
                var action = new Action_MoveToPositionNav(mActionData.mReason)
                {
                    mTargetPosition = new PositionFinder(mActionData.mReason)
                    {
                        mPositionFinderType = PositionFinderType.Custom,
                        mCustomPosition = targetUnit.mPosition,
                    },

                    mIsCustomSpeed = true,
                    mCustomMoveSpeed = mExecutor.mAttributeComponent[AttributeType.MoveSpeed],
                    mUpdateRotation = false
                };
                // Makes GetUnit return this executor whatever the reason; facing is handled by
                // UpdateDirection, hence mUpdateRotation false.
                action.mExcutorUnit.mSpecifyUnit = mExecutor;
                mExecutionNav = action.CreateExecution(mExecData) as ActionExecution_MoveToPositionNav;
            }
            else
            {
                var action = new Action_MoveToPosition(mActionData.mReason)
                {
                    mTargetPosition = new PositionFinder(mActionData.mReason)
                    {
                        mPositionFinderType = PositionFinderType.Custom,
                        mCustomPosition = targetUnit.mPosition,
                    },

                    mIsCustomSpeed = true,
                    mCustomMoveSpeed = mExecutor.mAttributeComponent[AttributeType.MoveSpeed],
                    mUpdateRotation = false
                };
                action.mExcutorUnit.mSpecifyUnit = mExecutor;
                mExecution = action.CreateExecution(mExecData) as ActionExecution_MoveToPosition;
            }

            // Not awaited, so UpdateDest carries on and hands the computed destination to the new
            // child.
            ExecExecution().Coroutine();
        }

        private async ETTask ExecExecution()
        {
            if (mExecution != null)
            {
                await mExecution.BeginExecute();
                // Clearing the reference lets the next UpdateDest build a fresh child if the unit
                // still has to move.
                mExecution = null;
            }
            else if (mExecutionNav != null)
            {
                await mExecutionNav.BeginExecute();
                mExecutionNav = null;
            }
            // Freezes the animation once a child move finishes.
            mExecutor.mUnitViewComponent.SetAnimationSpeed(0);
        }

        protected override void FixedUpdate(float dt)
        {
            if (mIsEnded)
            {
                return;
            }

            if (mExecutor.mAIComponent.mTargetUnit == null
            || !mExecutor.mIsEnableMove)
            {
                EndExecute();
                return;
            }

            UpdateDest();
            UpdateDirection();
        }

        private void UpdateDest()
        {
            var targetUnit = mExecutor.mAIComponent.mTargetUnit;
            if (targetUnit == null)
                return;
            var dir = mExecutor.mPosition - targetUnit.mPosition;
            dir.z = 0;
            var direction = dir;
            var distance = mActionData.mDistance;
            float angel = mOffsetAngel;

            // Example: mDistance 10 and radii of 0.5 each give 11; a centre distance within 0.2 of
            // 11 counts as already in place.
            float adddistance = distance + mExecutor.mUnitViewComponent.GetRaduis() + targetUnit.mUnitViewComponent.GetRaduis();
            if (Mathf.Abs(dir.magnitude - adddistance) < 0.2f)
            {
                // Staying put makes the check below return early, so no child is created and a
                // running one keeps its last destination.
                mDestination = mExecutor.mPosition;
            }
            else
            {
                if (angel != 0)
                {
                    // Turns the away-from-target direction by the random offset before placing the
                    // point on the ring.
                    direction = MathHelper.GetDirectionByRotation(MathHelper.GetRotationByDirection(dir) + angel);
                }
                var targetPosition = targetUnit.mPosition + direction.normalized * adddistance;
                // Keeps the executor's own height so only the planar position changes.
                targetPosition.z = mExecutor.mPosition.z;
                mDestination = targetPosition;
            }


            if (mDestination == mExecutor.mPosition)
            {
                return;
            }
            if (mExecution == null && mExecutionNav == null)
            {
                CreateExecution();
            }
            if (mExecution != null)
            {
                mExecution.UpdateDest(mDestination);
            }
            else if (mExecutionNav != null)
            {
                mExecutionNav.UpdateDest(mDestination);
            }
        }


        private void UpdateDirection()
        {
            var targetUnit = mExecutor.mAIComponent.mTargetUnit;
            if (targetUnit == null)
                return;
            // Adding 180 turns the from-target angle around so the executor faces the target.
            var rotation = MathHelper.GetRotationByDirection(mExecutor.mPosition - targetUnit.mPosition) + 180;
            mExecutor.mUnitViewComponent.SetRotation(rotation);
        }

        public override void OnDestroy()
        {
            // Ends any running child before the base cleanup unhooks the fixed update.
            if (mExecution != null)
            {
                mExecution.EndExecute();
            }
            mExecution = null;
            if (mExecutionNav != null)
            {
                mExecutionNav.EndExecute();
            }
            mExecutionNav = null;
            base.OnDestroy();
        }
    }
}
