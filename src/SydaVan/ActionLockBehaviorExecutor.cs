/*
 * Unlock removes a behavior lock and ends; any other type adds one, and with auto-unlock a
 * one-shot scheduler removes it after the set time before ending.
 */
using UnityEngine;
using ET;

namespace SydaVan
{
    public class ActionLockBehaviorExecutor : ActionExecutionEntity
    {
        /// <summary>
        /// False only while an auto-unlock lock is pending, so each add is matched by one remove.
        /// </summary>
        private bool mUnlocked = true;
        public ActionLockBehavior mActionData => mData.mIncomingData as ActionLockBehavior;

        public override void OnDestroy()
        {
            // Destroyed before the timer fired, so the pending lock is removed here instead.
            if (mActionData.mIsAutoUnlock && !mUnlocked)
            {
                mUnlocked = true;
                mExecutor.mBehaviorComponent.RemoveBehaviorLock();
            }
            base.OnDestroy();
        }

        protected override void Executing()
        {
            if (mActionData.mLockBehaviorType == LockBehaviorType.Unlock)
            {
                mExecutor.mBehaviorComponent.RemoveBehaviorLock();
                EndExecute();
            }
            else
            {
                mExecutor.mBehaviorComponent.AddBehaviorLock();
                if (mActionData.mIsAutoUnlock)
                {
                    mUnlocked = false;
                    StartSchedulerOnce(() =>
                    {
                        mUnlocked = true;
                        mExecutor.mBehaviorComponent.RemoveBehaviorLock();
                        EndExecute();
                    }, mActionData.mAutoUnlockTime);
                }
                else
                {
                    // Without auto-unlock the lock stays after this ends, until an Unlock action
                    // removes it.
                    EndExecute();
                }
            }
        }
    }
}
