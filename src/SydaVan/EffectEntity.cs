/*
 * Entity that owns one spawned effect GameObject. InitEffect instantiates the configured prefab
 * and parents it to a unit's attach point or to the battle root. It places the prefab, initialises
 * its EffectBase, and can arm a one-shot timer on this entity that removes it. Destroying the
 * entity also destroys the GameObject, so callers control the visual's lifetime through Remove or
 * Entity.Destroy.
 */
using ET;
using UnityEngine;

namespace SydaVan
{
    /// <summary>
    /// 一个效果
    /// </summary>
    public class EffectEntity : Entity
    {
        protected EffectBase mEffectObj;
        
        public void InitEffect(EffectConfig effectConfig, UnitEntity creatorUnit,UnitEntity targetUnit, Vector3 position)
        {
            var effect = GameObject.Instantiate(effectConfig.EffectRes);

            GameObject parentObj;
            if (effectConfig.IsAttachUnit)
            {
                // Attaching requires a non-null targetUnit with a view component; the effect hangs
                // under that unit's chosen point.
                parentObj = targetUnit.mUnitViewComponent.GetPointGameObject(effectConfig.ViewPointType);
            }
            else
            {
                parentObj = BattleContext.Instance.mBattleRoot;
            }
            effect.transform.SetParent(parentObj.transform);

            if (effectConfig.IsAttachUnit == false)
            {
                // Unattached effects take their world Z from LayerOrder, and this adjusted
                // position is also passed on to the effect.
                position.z = (int)effectConfig.LayerOrder;
                effect.transform.position = position;
            }
            else
            {
                // Attached effects sit exactly on the attach point.
                effect.transform.localPosition = Vector3.zero;
            }

            // The prefab's root must carry an EffectBase; without one, the next call throws.
            mEffectObj = effect.GetComponent<EffectBase>();
            
            mEffectObj.InitEffect(effectConfig, creatorUnit, targetUnit, position);
            
            if (effectConfig.IsAutoDestory)
            {
                // The timer belongs to this entity, so it runs only while this entity is updated
                // and is dropped if the entity is destroyed first.
                StartSchedulerOnce(() =>
                {
                    Remove();
                }, effectConfig.AutoDestoryTime);
            }
        }

        public void Remove()
        {
            // Goes through Entity.Destroy, so a second Remove after disposal does nothing.
            Destroy(this);
        }

        public override void OnDestroy()
        {
            // Destroys the visual before the base teardown. mEffectObj is null only if InitEffect
            // never got that far.
            if (mEffectObj != null)
            {
                GameObject.Destroy(mEffectObj.gameObject);
            }
            
            base.OnDestroy();
        }
    }
}
