/*
 * Base for abilities that live as child entities of a unit. Awake keeps the creation argument, and
 * destroying the entity calls the EndAbility hook. ActivateAbility is left for subclasses to
 * define.
 */
using System;
using ET;
using UnityEngine;
using Random = UnityEngine.Random;

namespace SydaVan
{
    public abstract class AbilityEntity : Entity
    {
        /// <summary>
        /// Null when the parent is not a UnitEntity.
        /// </summary>
        public UnitEntity mOwnerUnit => Parent as UnitEntity;

        public bool mEnable { get; set; } = true;

        public object mInitData
        {
            get;
            set;
        }
        
        public override void Awake(object initData)
        {
            // Stored in mInitData. The base Awake is not called, so the inherited InitData stays
            // null for abilities.
            mInitData = initData;
        }
        
        public override void OnDestroy()
        {
            // Every destruction path reaches EndAbility, so subclasses can put their cleanup
            // there.
            EndAbility();
        }

        public virtual void ActivateAbility()
        {

        }
        
        protected virtual void EndAbility()
        {
            
        }
    }
}
