/*
 * Tracks a unit's current behaviour execution and a count of behaviour locks. The unit stays
 * locked until every added lock has been removed.
 */
namespace SydaVan
{
    public class BehaviorComponent : Component
    {
        private int mLockCount;

        public ExecutionEntity mCurBehaviorExecution;

        /// <summary>
        /// A disposed execution counts as no behaviour, so holders need not clear the field
        /// themselves.
        /// </summary>
        public bool mIsCurBehaviorValid => mCurBehaviorExecution != null && !mCurBehaviorExecution.IsDisposed;

        /// <summary>
        /// New behaviours are blocked while any lock is held.
        /// </summary>
        public bool mIsLocked => mLockCount > 0;

        public void AddBehaviorLock()
        {
            mLockCount++;
        }

        public void RemoveBehaviorLock()
        {
            // Surplus removals stop at zero instead of going negative. A later single add
            // therefore locks again.
            if (mLockCount > 0)
            {
                mLockCount--;
            }
        }
    }
}
