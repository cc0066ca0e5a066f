/*
 * A buff on a unit, built from a BuffDataObject. When activated it first trims earlier buffs of
 * the same data to the stacking limit. It then raises its status count, adds attribute modifiers,
 * attaches and activates child buffs and expand abilities, and wires up its events: once, on an
 * interval, or as a listener. EndAbility undoes each of these on the unit recorded at activation
 * and detaches the buff from that unit. Effects and timed expiry run through schedulers.
 */
using System;
using System.Collections.Generic;
using ET;

namespace SydaVan
{
    /// <summary>
    /// A buff on a unit, made from a BuffDataObject. While active it holds its status, attribute
    /// modifiers, child buffs, expand abilities and effect, and runs its events; it ends when its
    /// time is up or when it is destroyed. Without IsEnableHeap a new buff replaces an older one of
    /// the same data; with it up to MaxHeapCount stack, the oldest being dropped.
    /// </summary>
    public class BuffAbilityEntity : AbilityEntity, IEventListener
    {
        public BuffDataObject mBuffData => mInitData as BuffDataObject;

        public int mLevel { get; set; } = 1;

        private UnitEntity mBindUnit;
        private readonly List<AbilityEntity> mSubAbilities = new List<AbilityEntity>();
        private EffectEntity mEffectEntity;

        public override void ActivateAbility()
        {
            mBindUnit = mOwnerUnit;
            // Sameness is by BuffDataObject reference, and this buff is excluded even if it is
            // already in the list.
            List<BuffAbilityEntity> sameBuffs = mBindUnit.mBuffList.FindAll(buff => buff != this && buff.mBuffData == mBuffData);
            int maxCount = mBuffData.IsEnableHeap ? mBuffData.MaxHeapCount : 1;
            // Destroys the first count − max + 1 matches. For example, a limit of 3 with 3
            // existing destroys one, leaving two plus this one. Without heap the limit is 1, so
            // every earlier match is destroyed.
            for (int i = 0; i <= sameBuffs.Count - maxCount; i++)
            {
                Entity.Destroy(sameBuffs[i]);
            }

            // Balanced by the decrement in EndAbility, so overlapping buffs sharing a status keep
            // it active until the last one ends.
            mBindUnit.mBuffStatusCounts[mBuffData.StatusType]++;
            foreach (AttributeModify modify in mBuffData.AttributeModifyList)
            {
                mBindUnit.mAttributeComponent.AddModifier(modify);
            }
            foreach (BuffDataObject childBuff in mBuffData.ChildBuffList)
            {
                // Each child is attached and activated right away. Listing it in mSubAbilities
                // lets EndAbility destroy it with this buff.
                BuffAbilityEntity child = mBindUnit.AttachBuffAbility<BuffAbilityEntity>(childBuff);
                mSubAbilities.Add(child);
                child.ActivateAbility();
            }
            foreach (BuffExpandAbilityConfigBase config in mBuffData.BuffExpandAbilityList)
            {
                // The config's [Buff] attribute names the entity type to create. The created
                // entity is parented to the unit, not to this buff.
                var attr = (BuffAttribute)Attribute.GetCustomAttribute(config.GetType(), typeof(BuffAttribute));
                var expand = (BuffExpandAbilityEntity)Entity.CreateWithParent(attr.AbilityType, mBindUnit, config);
                expand.mBuffAbility = this;
                mSubAbilities.Add(expand);
                expand.ActivateAbility();
            }
            foreach (EventData eventData in mBuffData.EventDataList)
            {
                if (!eventData.IsEventTrigger)
                {
                    // Events that are not triggers run once, now, with the bound unit as trigger
                    // unit.
                    ExecEvent(eventData, mBindUnit);
                }
                else if (eventData.EventExecType == EventExecType.Interval)
                {
                    // Interval events repeat every ExecInterval while the buff lives.
                    StartScheduler(() => ExecEvent(eventData, mBindUnit), eventData.ExecInterval);
                }
                else
                {
                    // The remaining triggered events are handled in OnEvent when the unit raises
                    // them.
                    mBindUnit.mEventComponent.AddListener(eventData.EventTriggerType, this);
                }
            }
            if (mBuffData.TargetEffect != null)
            {
                // Deferred to this entity's first update: a buff activated while its unit is
                // created has no view yet.
                StartSchedulerOnce(ShowEffect, 0);
            }
            if (mBuffData.DefaultContinueTime > 0)
            {
                // A duration of zero or less sets no timer, so the buff lasts until something else
                // destroys it.
                StartSchedulerOnce(() => Entity.Destroy(this), mBuffData.DefaultContinueTime);
            }
        }

        protected override void EndAbility()
        {
            // No bound unit means the buff was never activated or has already ended, so the
            // teardown below runs once at most.
            if (mBindUnit == null)
            {
                return;
            }
            mBindUnit.mBuffStatusCounts[mBuffData.StatusType]--;
            foreach (AttributeModify modify in mBuffData.AttributeModifyList)
            {
                mBindUnit.mAttributeComponent.RemoveModifier(modify);
            }
            foreach (EventData eventData in mBuffData.EventDataList)
            {
                // Removal is attempted for every event entry, whichever of the three ways it was
                // set up.
                mBindUnit.mEventComponent.RemoveListener(eventData.EventTriggerType, this);
            }
            foreach (AbilityEntity ability in mSubAbilities)
            {
                Entity.Destroy(ability);
            }
            if (mEffectEntity != null)
            {
                Entity.Destroy(mEffectEntity);
            }
            // Detaching from the unit comes last, after everything this buff added has been
            // removed.
            mBindUnit.UnAttackBuffAbility(this);
            mBindUnit = null;
        }

        void IEventListener.OnEvent(string eventType, TriggerDataBase triggerData)
        {
            // For damage events the attacker becomes the trigger unit. For any other event data it
            // is the bound unit.
            UnitEntity triggerUnit = (triggerData as TriggerDataReceiveDamage)?.mAttackUnit ?? mBindUnit;
            foreach (EventData eventData in mBuffData.EventDataList)
            {
                // Matches on the event type's string name. Every matching entry runs, so
                // duplicates run more than once.
                if (eventData.IsEventTrigger && eventData.EventExecType == EventExecType.Event && eventData.EventTriggerType.ToString() == eventType)
                {
                    ExecEvent(eventData, triggerUnit);
                }
            }
        }

        private void ExecEvent(EventData eventData, UnitEntity triggerUnit)
        {
            // An event with no actions starts no execution.
            if (eventData.ActionList.Count == 0)
            {
                return;
            }
            var incomingData = new ExecutionIncomingData
            {
                mIncomingData = eventData,
                mExecData = new ExecData
                {
                    mBuffBindUnit = mBindUnit,
                    mBuffTriggerUnit = triggerUnit,
                    mBuffAbilityEntity = this
                }
            };
            // The execution is a child of the bound unit, so it is not tied to this buff's
            // lifetime.
            Entity.CreateWithParent<EventExecution>(mBindUnit, incomingData).BeginExecute().Coroutine();
        }

        private void ShowEffect()
        {
            var effectConfig = new EffectConfig
            {
                EffectRes = mBuffData.TargetEffect,
                IsAttachUnit = true,
                IsAutoDestory = false
            };
            mEffectEntity = Entity.CreateWithParent<EffectEntity>(mBindUnit, effectConfig);
            // Attached to the bound unit and not auto-destroyed. It lives until EndAbility
            // destroys it.
            mEffectEntity.InitEffect(effectConfig, mBindUnit, mBindUnit, mBindUnit.mPosition);
        }
    }
}
