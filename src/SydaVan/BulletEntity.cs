/*
 * A projectile that flies from a launch point to a target unit or a point. After InitBullet it
 * does nothing until Emit. Each update then moves it speed × dt toward the target, following the
 * target's position while the target lives. On arrival it invokes OnCompleted once and destroys
 * itself, and OnDestroy removes the spawned visual.
 */
using System;
using UnityEngine;

namespace SydaVan
{
    /// <summary>
    /// 子弹：从发射点飞向目标单位（目标死亡后飞向其最后位置）或目标点，到达后回调OnCompleted并销毁自己
    /// </summary>
    public class BulletEntity : Entity
    {
        public Action<UnitEntity, Vector3> OnCompleted;

        private BulletConfig mBulletConfig;
        private UnitEntity mTargetUnit;
        private Vector3 mTargetPoint;
        private Vector3 mPosition;
        private GameObject mBulletObj;
        private bool mIsEmitted;

        public void InitBullet(BulletConfig bulletConfig, Vector3 launchPosition, UnitEntity creatorUnit, UnitEntity targetUnit, Vector3 targetPoint, GroupType affectGroupType)
        {
            mBulletConfig = bulletConfig;
            mPosition = launchPosition;
            mTargetUnit = targetUnit;
            // With a target unit, the unit's current position is the starting aim, and targetPoint
            // is ignored.
            mTargetPoint = targetUnit != null ? targetUnit.mPosition : targetPoint;
            if (bulletConfig.mBulletRes != null)
            {
                // The visual is optional. Without a resource the bullet still moves and completes,
                // invisibly.
                mBulletObj = GameObject.Instantiate(bulletConfig.mBulletRes);
                mBulletObj.transform.SetParent(BattleContext.Instance.mBattleRoot.transform);
                mBulletObj.transform.position = launchPosition;
            }
        }

        public void Emit()
        {
            mIsEmitted = true;
        }

        public override void Update(float dt)
        {
            base.Update(dt);
            // Before Emit, and after completion, updates leave the bullet where it is.
            if (!mIsEmitted || IsDisposed)
            {
                return;
            }
            if (mTargetUnit != null && !mTargetUnit.mIsDead)
            {
                // Once the target dies, the last position taken here is kept, so the bullet still
                // lands where the unit was.
                mTargetPoint = mTargetUnit.mPosition;
            }
            var delta = mTargetPoint - mPosition;
            delta.z = 0;
            var step = mBulletConfig.mSpeed * dt;
            // Arrival is reached when the rest fits in one step. For example, speed 10 and dt 0.02
            // give a step of 0.2, so 0.15 left completes.
            if (delta.magnitude <= step)
            {
                // Cleared before the callback so the completion cannot run twice.
                mIsEmitted = false;
                // The target unit passed here may already be dead. The point is where the bullet
                // landed.
                OnCompleted?.Invoke(mTargetUnit, mTargetPoint);
                Destroy(this);
                return;
            }
            mPosition += delta.normalized * step;
            if (mBulletObj != null)
            {
                mBulletObj.transform.position = mPosition;
                MathHelper.SetRotation(mBulletObj, MathHelper.GetRotationByDirection(delta));
            }
        }

        public override void OnDestroy()
        {
            if (mBulletObj != null)
            {
                // The spawned visual is destroyed with the entity, whether or not the bullet
                // completed.
                GameObject.Destroy(mBulletObj);
            }
            base.OnDestroy();
        }
    }
}
