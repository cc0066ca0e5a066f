/*
 * Common base for effect visuals. InitEffect records the creating unit, the target unit and the
 * target point. It applies the configured uniform scale, and when the config is enabled it rotates
 * the object using the config's direction settings. Subclasses override Update and call the base
 * version. GetRotation gives them an angle that follows the creator, follows the target, or points
 * from the creator to the target, with an offset added.
 */
using DG.Tweening;
using UnityEngine;

namespace SydaVan
{
    public abstract class EffectBase : CustomBehaviour
    {
        private EffectConfig mEffectConfig;

        public UnitEntity mCreatorUnit;
        public UnitEntity mTargetUnit;
        [HideInInspector]
        public Vector3 mTargetPosition;
        

        public virtual void InitEffect(EffectConfig effectConfig, UnitEntity creatorUnit,UnitEntity targetUnit, Vector3 targetPosition)
        {
            mEffectConfig = effectConfig;
            mCreatorUnit = creatorUnit;
            mTargetUnit = targetUnit;
            mTargetPosition = targetPosition;
            
            // A Scale of zero or less leaves the prefab's own scale. Otherwise X and Y are set to
            // Scale and Z is set to 1.
            if (effectConfig.Scale > 0)
            {
                this.gameObject.transform.localScale = new Vector3(effectConfig.Scale, effectConfig.Scale, 1f);
            }

            // Orientation is applied only once, at initialisation, and only when the config is
            // enabled.
            if (mEffectConfig.Enable == true)
            {
                UpdateDirection();
            }
        }

        /// <summary>
        /// Destroys only this GameObject. Entity bookkeeping is left to the owning EffectEntity.
        /// </summary>
        public virtual void Remove()
        {
            UnityEngine.Object.Destroy(this.gameObject);
        }

        protected virtual void UpdateDirection()
        {
            // The angle comes from the config's EffectDirection together with the stored units and
            // position. MathHelper.SetRotation then applies it to this object.
            var rotationZ = GameFunction.GetDirectionRotation(mEffectConfig.EffectDirection, mCreatorUnit, mTargetUnit, mTargetPosition);
            
            MathHelper.SetRotation(this.gameObject, rotationZ);
        }

        /// <summary>
        /// 根据方向类型和偏移角度获取角度信息
        /// </summary>
        protected float GetRotation(EffectDirectionType directionType, float offsetAngel)
        {
            // Stays 0 when the needed unit is missing or the type matches no case, and the result
            // is then just the offset.
            float angel = 0;
            switch (directionType)
            {
                case EffectDirectionType.CreatorDirection:
                    
                    if (mCreatorUnit != null)
                    {
                        angel = mCreatorUnit.mUnitViewComponent.GetRotation();
                    }

                    break;
                case EffectDirectionType.TargetDirection:
                    if (mTargetUnit != null)
                    {
                        angel = mTargetUnit.mUnitViewComponent.GetRotation();
                    }

                    break;
                // Aims along the vector from the creator to the target. Both units are required;
                // if either is missing, only the offset is returned.
                case EffectDirectionType.FromCreatorToTarget:

                    if (mTargetUnit != null && mCreatorUnit != null)
                    {
                        angel = MathHelper.GetRotationByDirection(mTargetUnit.mPosition - mCreatorUnit.mPosition);
                    }

                    break;
            }

            // For example, CreatorDirection with a creator rotation of 90 and an offset of 15
            // returns 105.
            return angel + offsetAngel;
        }

    }
}
