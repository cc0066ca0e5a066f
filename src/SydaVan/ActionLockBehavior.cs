/*
 * Configures adding or removing a behavior lock on the executor, optionally with an automatic
 * unlock after mAutoUnlockTime, carried out by ActionLockBehaviorExecutor.
 */
using UnityEngine;
using UnityEngine.UI;
using ET;

namespace SydaVan
{
    [Action("锁定行为", 20, typeof(ActionLockBehaviorExecutor))]
    public class ActionLockBehavior : ActionBase
    {
        public LockBehaviorType mLockBehaviorType;
        public bool mIsAutoUnlock;
        public float mAutoUnlockTime = 1;

        public ActionLockBehavior() : base() { }
        public ActionLockBehavior(ActionExcutionReason reason) : base(reason) { }
    }
}
