/*
 * Moves the executor along a set direction every fixed tick, at the move speed read when it
 * starts, facing that direction and playing the move animation. It keeps going until movement is
 * disabled or it is ended from outside.
 */
using UnityEngine;
using ET;


namespace SydaVan
{
    public class ActionExecution_MoveByDirection : ActionMotionExecutionEntity
    {

        private Vector3 mMoveDirection;
        private float mMoveSpeed;
        public Action_MoveByDirection mActionData => mData.mIncomingData as Action_MoveByDirection;

        protected override void Executing()
        {
            mMoveSpeed = mExecutor.mAttributeComponent[AttributeType.MoveSpeed];
            UpdateDirection(mActionData.mDirection);
            mExecutor.mUnitViewComponent.PlayAnimation(AnimationType.Move, 1f);
        }

        /// <summary>
        /// Public so a caller can steer mid-run; the rotation follows the new direction.
        /// </summary>
        public void UpdateDirection(Vector3 direction)
        {
            mMoveDirection = direction;
            var rotation = MathHelper.GetRotationByDirection(mMoveDirection);
            mExecutor.mUnitViewComponent.SetRotation(rotation);
        }

        protected override void FixedUpdate(float dt)
        {
            if (mIsEnded)
            {
                return;
            }

            if (!mExecutor.mIsEnableMove)
            {
                EndExecute();
                return;
            }

            if (mMoveDirection != Vector3.zero)
            {
                // The direction is normalized, so only its angle matters: speed 5 and dt 0.02 move
                // 0.1 units per tick, and a zero direction leaves the unit in place.
                var dest = mExecutor.mUnitViewComponent.GetPosition() + mMoveDirection.normalized * mMoveSpeed * dt;
                mExecutor.mUnitViewComponent.SetRigidbodyPosition(dest);
            }

        }

    }
}
