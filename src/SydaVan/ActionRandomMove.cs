/*
 * Picks one random point inside a fixed world-space rectangle and walks there with a child navmesh
 * move, then ends. It needs an AI target and enabled movement, checked at start and on every fixed
 * tick.
 */
using System;
using UnityEngine;
using ET;

namespace SydaVan
{
    [Action("随机移动", 21, typeof(ActionExecution_MoveRandom))]
    public class Action_MoveRandom : ActionBase
    {
        /// <summary>
        /// 是否使用自定义速度
        /// </summary>
        public bool mIsCustomSpeed;
        /// <summary>
        /// 自定义速度
        /// </summary>
        public float mCustomMoveSpeed = 1;
        /// <summary>
        /// 随机最小范围
        /// </summary>
        public Vector2 mRandomMinPos = new Vector2(-10, -10);
        /// <summary>
        /// 随机最大范围
        /// </summary>
        public Vector2 mRandomMaxPos = new Vector2(10, 10);

        public Action_MoveRandom() : base() { }
        public Action_MoveRandom(ActionExcutionReason reason) : base(reason) { }
    }

    public class ActionExecution_MoveRandom : ActionMotionExecutionEntity
    {
        private float mMoveSpeed;
        private ActionExecution_MoveToPositionNav mActionExecution;
        public Action_MoveRandom mActionData => mData.mIncomingData as Action_MoveRandom;

        protected override void Executing()
        {
            if (mExecutor.mAIComponent.mTargetUnit == null ||
                !mExecutor.mIsEnableMove)
            {
                EndExecute();
                return;
            }
            if (mActionData.mIsCustomSpeed)
            {
                mMoveSpeed = mActionData.mCustomMoveSpeed;
            }
            else
            {
                mMoveSpeed = mExecutor.mAttributeComponent[AttributeType.MoveSpeed];
            }
            // The speed is fixed here and passed to the child as a custom speed.
            ExecutionAsync().Coroutine();
        }

        private async ETTask ExecutionAsync()
        {
            // The range is absolute world coordinates, not relative to the executor, and z stays
            // 0; with the defaults each axis falls between -10 and 10.
            var targetPosition = new Vector3
            {
                x = RandomHelper.RandomRange(mActionData.mRandomMinPos.x, mActionData.mRandomMaxPos.x),
                y = RandomHelper.RandomRange(mActionData.mRandomMinPos.y, mActionData.mRandomMaxPos.y),
            };

            var action = new Action_MoveToPositionNav(mActionData.mReason)
            {
                mTargetPosition = new PositionFinder(mActionData.mReason)
                {
                    mPositionFinderType = PositionFinderType.Custom,
                    mCustomPosition = targetPosition,
                },

                mIsCustomSpeed = true,
                mCustomMoveSpeed = mMoveSpeed,
                mUpdateRotation = true,
                mIsImmuneDamage = false
            };
            // Makes the child move this executor regardless of the action's reason.
            action.mExcutorUnit.mSpecifyUnit = mExecutor;
            mActionExecution = action.CreateExecution(mExecData) as ActionExecution_MoveToPositionNav;
            // One leg per run: this ends as soon as the child finishes.
            await mActionExecution.BeginExecute();
            mActionExecution = null;
            EndExecute();
        }

        public override void OnDestroy()
        {
            if (mActionExecution != null)
            {
                // Stops the child when this ends early, for example after FixedUpdate finds the
                // target lost.
                mActionExecution.EndExecute();
            }

            base.OnDestroy();
        }

        protected override void FixedUpdate(float dt)
        {
            if (mIsEnded)
            {
                return;
            }

            // Only watches the stop conditions; the child does the actual movement.
            if (mExecutor.mAIComponent.mTargetUnit == null
            || !mExecutor.mIsEnableMove)
            {
                EndExecute();
                return;
            }

        }
    }
}
