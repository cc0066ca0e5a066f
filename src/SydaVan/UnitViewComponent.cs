using System.Linq;
using UnityEngine;

namespace SydaVan
{
    /// <summary>
    /// The unit's side of its view: Setup receives the unit's GameObject, and calls are forwarded to
    /// that object's transform, rigidbody, collider, animator and UnitViewBase.
    /// </summary>
    public class UnitViewComponent : Component
    {
        public GameObject mGameObject;

        private UnitViewBase mUnitView;

        public override void Setup(object initData = null)
        {
            mGameObject = initData as GameObject;
            mUnitView = mGameObject.GetComponent<UnitViewBase>();
        }

        public Vector3 GetPosition()
        {
            return mGameObject.transform.position;
        }

        public void SetPosition(Vector3 position)
        {
            mGameObject.transform.position = position;
        }

        /// <summary>
        /// A physics move, so walls stop the unit.
        /// </summary>
        public void SetRigidbodyPosition(Vector3 position)
        {
            if (mUnitView.mRigidbody == null)
            {
                SetPosition(position);
                return;
            }
            mUnitView.mRigidbody.MovePosition(position);
        }

        /// <summary>
        /// The Z angle in degrees.
        /// </summary>
        public float GetRotation()
        {
            return mGameObject.transform.eulerAngles.z;
        }

        public void SetRotation(float rotation)
        {
            MathHelper.SetRotation(mGameObject, rotation);
        }

        /// <summary>
        /// While the unit has LockAnimation only the death animation plays.
        /// </summary>
        public void PlayAnimation(AnimationType animationType, float speed = 1)
        {
            if (((UnitEntity)Entity).mIsLockAnimation && animationType != AnimationType.Dead)
            {
                return;
            }
            mUnitView.PlayAnimation(animationType, speed);
        }

        public void SetAnimationSpeed(float speed)
        {
            mUnitView.SetAnimationSpeed(speed);
        }

        public void CollisionEnable(bool enable)
        {
            mGameObject.GetComponent<Collider2D>().enabled = enable;
        }

        /// <summary>
        /// None is the unit itself; other points come from the model and are null when it lacks them.
        /// </summary>
        public GameObject GetPointGameObject(ViewPointType pointType)
        {
            if (pointType == ViewPointType.None)
            {
                return mGameObject;
            }
            return mUnitView.mAnimationConfig.GetModelPoint(pointType);
        }

        public void SwitchWeapone(WeaponDataObject weaponData)
        {
            if (weaponData != null)
            {
                mUnitView.SwitchWeapon(weaponData);
            }
        }

        public float GetRaduis()
        {
            return mUnitView.mAnimationConfig.mModeRadius;
        }

        public float GetAnimTotalTime(AnimationType animationType)
        {
            AnimationClip clip = GetAnimationClip(animationType);
            return clip == null ? 0 : clip.length;
        }

        /// <summary>
        /// Seconds from the start to the key (hit) frame: the clip's first animation event, else
        /// its middle.
        /// </summary>
        public float GetAnimKeyPointTime(AnimationType animationType)
        {
            AnimationClip clip = GetAnimationClip(animationType);
            if (clip == null)
            {
                return 0;
            }
            return clip.events.Length > 0 ? clip.events[0].time : clip.length / 2;
        }

        public float GetAnimKeyPointLeftTime(AnimationType animationType)
        {
            return GetAnimTotalTime(animationType) - GetAnimKeyPointTime(animationType);
        }

        private AnimationClip GetAnimationClip(AnimationType animationType)
        {
            Animator animator = mGameObject.GetComponentInChildren<Animator>();
            if (animator == null || animator.runtimeAnimatorController == null)
            {
                return null;
            }
            string stateName = mUnitView.mAnimationConfig.ConvertAnimationType(animationType).ToString();
            return animator.runtimeAnimatorController.animationClips.FirstOrDefault(clip => clip.name == stateName);
        }
    }
}
