/*
 * Represents a combat unit. Awake sets a zero count for every status type, stores the unit data,
 * adds the unit's components, and attaches and activates its normal attack, skills and buffs. The
 * buff status counts decide the move, skill, blink, force-body, lock-animation and immunity
 * checks, while death is read from the Hp attribute. Update detects death once and plays the death
 * animation, effect and sound. OnDead then stops movement and behaviour, disables collision,
 * removes the unit from the battle context and schedules its destruction. SwitchWeapon applies the
 * attribute differences between weapons and swaps the weapons' skills.
 */
using System;
using System.Collections.Generic;
using ET;
using Sirenix.Serialization;
using UnityEngine;
using UnityEngine.AI;

namespace SydaVan
{
	public class UnitEntity : Entity
	{
		public GroupType mGroupType;
		public UnitDataObject mUnitDataObject;

		public AttributeComponent mAttributeComponent;
		public EventComponent mEventComponent;
		public SkillComponent mSkillComponent;
		public AttackComponent mAttackComponent;
		public MotionComponent mMotionComponent;
		public UnitViewComponent mUnitViewComponent;
		public AIComponent mAIComponent;
		public BehaviorComponent mBehaviorComponent;

		public WeaponDataObject mCurWeaponData;

		public List<SkillAbilityEntity> mSkillList = new List<SkillAbilityEntity>();
		public List<BuffAbilityEntity> mBuffList = new List<BuffAbilityEntity>();
		/// <summary>
		/// Awake adds a key for every StatusType, and the properties below index this dictionary
		/// directly, so they depend on Awake having run. A count above zero is treated as that
		/// status being in effect.
		/// </summary>
		public Dictionary<StatusType, int> mBuffStatusCounts = new Dictionary<StatusType, int>();
		public SkillAbilityEntity mNormalAttackSKill;

		public Vector3 mPosition
		{
			get
			{
				return this.mUnitViewComponent.GetPosition();
			}
			set
			{
				this.mUnitViewComponent.SetPosition(value);
			}
		}
		public float mAttackRange
		{
			get
			{
				if (this.mNormalAttackSKill != null)
				{
					// Returns 0.1 when no normal attack skill is attached.
					return this.mNormalAttackSKill.mSkillData.ReleaseRange;
				}
				return 0.1f;
			}
		}
		public bool mIsEnableMove
		{
			get
			{
				return this.mBuffStatusCounts[StatusType.MoveForbid] <= 0;
			}
		}
		public bool mIsEnableReleaseSkill
		{
			get
			{
				return this.mBuffStatusCounts[StatusType.SkillForbid] <= 0;
			}
		}
		public bool mIsEnableBlink
		{
			get
			{
				return this.mBuffStatusCounts[StatusType.BlinkForbid] <= 0;
			}
		}
		public bool mIsForceBody
		{
			get
			{
				return this.mBuffStatusCounts[StatusType.FroceBody] > 0;
			}
		}
		public bool mIsLockAnimation
		{
			get
			{
				return this.mBuffStatusCounts[StatusType.LockAnimation] > 0;
			}
		}
		public bool mIsDead
		{
			get
			{
				return this.mAttributeComponent[AttributeType.Hp] <= 0;
			}
		}
		public bool mIsImmuneDamage
		{
			get
			{
				return this.mBuffStatusCounts[StatusType.ImmuneDamage] > 0;
			}
		}

		/// <summary>
		/// Makes the death sequence run only once. OnDelete sets this flag first, so Update does
		/// not run that sequence.
		/// </summary>
		private bool mIsDestorying = false;

		public override void Awake(System.Object initData = null)
		{
			foreach (System.Object item in typeof(StatusType).GetEnumValues())
			{
				this.mBuffStatusCounts.Add((StatusType)item, 0);
			}

			this.mUnitDataObject = initData as UnitDataObject;

			this.mAttributeComponent = this.AddComponent<AttributeComponent>();
			this.mEventComponent = this.AddComponent<EventComponent>();
			this.mSkillComponent = this.AddComponent<SkillComponent>();
			this.mAttackComponent = this.AddComponent<AttackComponent>();
			this.mMotionComponent = this.AddComponent<MotionComponent>();
			this.mAIComponent = this.AddComponent<AIComponent>();
			this.mBehaviorComponent = this.AddComponent<BehaviorComponent>();

			// AttachSkillAbility also adds the normal attack to mSkillList, alongside the data's
			// other skills.
			if (this.mUnitDataObject.DefaultNormalAttack != null)
			{
				this.mNormalAttackSKill = this.AttachSkillAbility(this.mUnitDataObject.DefaultNormalAttack);
				this.mNormalAttackSKill.ActivateAbility();
			}
			foreach (SkillDataObject item in this.mUnitDataObject.SkillList)
			{
				SkillAbilityEntity skill = this.AttachSkillAbility(item);
				skill.ActivateAbility();
			}

			if (null != this.mUnitDataObject.BuffList)
			{
				foreach (BuffDataObject item in this.mUnitDataObject.BuffList)
				{
					this.AttachBuffAbility<BuffAbilityEntity>(item).ActivateAbility();
				}
			}
		}

		public override void Update(float dt)
		{
			base.Update(dt);
			// mIsDead reads Hp, so this branch fires once, the first time Hp is 0 or below.
			if (!mIsDestorying && mIsDead)
			{
				mIsDestorying = true;
				this.GetComponent<UnitViewComponent>().PlayAnimation(AnimationType.Dead, 1);
				EffectConfig effectConfig = new EffectConfig()
				{
					EffectRes = ResourcesLoad.Instance.mDeadEffctPrefab,
					IsAttachUnit = false,
					LayerOrder = LayerOrder.Foot,
				};
				Entity.CreateWithParent<EffectEntity>(Entity.Master, effectConfig).InitEffect(effectConfig, this, null, this.mPosition);
				AudioManager.Instance.PlaySound(ResourcesLoad.Instance.mDeadAudio);
				OnDead();
			}
		}

		private void OnDead()
		{
			this.mMotionComponent.StopMove();
			if (this.mBehaviorComponent.mIsCurBehaviorValid)
			{
				this.mBehaviorComponent.mCurBehaviorExecution.EndExecute();
			}

			this.mUnitViewComponent.CollisionEnable(false);

			//发射死亡通知
			BattleContext.Instance.RemoveUnitEntity(this);
			// The unit stays in the scene, with collision off, until the scheduled destroy runs
			// after a delay of 4.
			this.StartSchedulerOnce(
				() =>
				{
					Entity.Destroy(this);
				}, 4);
		}

		/// <summary>
		/// Removes the unit without the death animation, effect or sound. It sets Hp to 0, hides
		/// the game object and sets the flag so that Update's death branch is skipped. It then runs
		/// the same cleanup as a death.
		/// </summary>
		public void OnDelete()
		{
			this.mIsDestorying = true;
			this.mAttributeComponent[AttributeType.Hp] = 0;
			this.mUnitViewComponent.mGameObject.SetActive(false);
			this.OnDead();
		}


		private T AttachAbility<T>(System.Object configObject) where T : AbilityEntity
		{
			return Entity.CreateWithParent<T>(this, configObject);
		}
		public SkillAbilityEntity AttachSkillAbility(SkillDataObject skillData)
		{
			SkillAbilityEntity skill = this.AttachAbility<SkillAbilityEntity>(skillData);
			this.mSkillList.Add(skill);
			return skill;
		}

		/// <summary>
		/// Destroys the skill entity and also drops it from mSkillList.
		/// </summary>
		public void UnAttachSkillAbility(SkillAbilityEntity skill)
		{
			Entity.Destroy(skill);
			this.mSkillList.Remove(skill);
		}
		public SkillAbilityEntity GetSkillAbility(string skillId)
		{
			foreach (SkillAbilityEntity item in this.mSkillList)
			{
				if (item.mSkillData.Id == skillId)
				{
					return item;
				}
			}
			return null;
		}

		public T AttachBuffAbility<T>(System.Object configObject) where T : BuffAbilityEntity
		{
			T buff = this.AttachAbility<T>(configObject);
			this.mBuffList.Add(buff);
			return buff;
		}

		/// <summary>
		/// Only removes the buff from mBuffList. Unlike UnAttachSkillAbility, it does not destroy
		/// the buff entity.
		/// </summary>
		public void UnAttackBuffAbility(BuffAbilityEntity buff)
		{
			this.mBuffList.Remove(buff);
		}

		public void TriggerEvent(string eventType, TriggerDataBase triggerData)
		{
			this.mEventComponent.TriggerEvent(eventType, triggerData);
		}

		public void TriggerEvent(EventTriggerType eventTriggerType, TriggerDataBase triggerData)
		{
			// The enum's name is used as the string key, so both overloads reach the same event
			// handlers.
			this.TriggerEvent(eventTriggerType.ToString(), triggerData);
		}



		/// <summary>
		/// Falls back to the unit's position when there is no view component or no BulletLaunch
		/// point.
		/// </summary>
		public Vector3 GetBulletPosition()
		{
			UnitViewComponent viewCom = this.GetComponent<UnitViewComponent>();
			if (viewCom == null)
			{
				return this.mPosition;
			}
			GameObject point = viewCom.GetPointGameObject(ViewPointType.BulletLaunch);
			if (point == null)
			{
				return this.mPosition;
			}
			return point.transform.position;
		}

		public void SwitchWeapon(WeaponDataObject weaponData)
		{
			// The same reference means nothing changes, and switching from null to null also
			// returns here.
			if (weaponData == this.mCurWeaponData)
				return;

			this.mUnitViewComponent.SwitchWeapone(weaponData);

			Dictionary<AttributeType, int> atbtIncreaseValues = new Dictionary<AttributeType, int>();
			// Each entry is the new value minus the old one, with a null weapon counting as zero.
			// Example: going from Attack 10 to Attack 25 adds 15 to AttackPowerBase, and then
			// unequipping subtracts 25. Adding differences leaves other contributions to these
			// attributes untouched.
			atbtIncreaseValues.Add(AttributeType.AttackPowerBase, (weaponData == null ? 0 : weaponData.Attack) - (this.mCurWeaponData == null ? 0 : this.mCurWeaponData.Attack));
			atbtIncreaseValues.Add(AttributeType.MaxHPBase, (weaponData == null ? 0 : weaponData.HP) - (this.mCurWeaponData == null ? 0 : this.mCurWeaponData.HP));
			atbtIncreaseValues.Add(AttributeType.CritProbabilityBase, (weaponData == null ? 0 : weaponData.CritRate) - (this.mCurWeaponData == null ? 0 : this.mCurWeaponData.CritRate));
			atbtIncreaseValues.Add(AttributeType.CritMultiplierBase, (weaponData == null ? 0 : weaponData.CritDamage) - (this.mCurWeaponData == null ? 0 : this.mCurWeaponData.CritDamage));
			atbtIncreaseValues.Add(AttributeType.AttackSpeedBase, (weaponData == null ? 0 : weaponData.AttackSpeed) - (this.mCurWeaponData == null ? 0 : this.mCurWeaponData.AttackSpeed));
			atbtIncreaseValues.Add(AttributeType.MoveSpeedBase, (weaponData == null ? 0 : weaponData.MoveSpeed) - (this.mCurWeaponData == null ? 0 : this.mCurWeaponData.MoveSpeed));
			foreach (KeyValuePair<AttributeType, int> item in atbtIncreaseValues)
			{
				this.mAttributeComponent[item.Key] += item.Value;
			}

			// The current normal attack is always detached, even one that came from the unit
			// data's DefaultNormalAttack. A new one is attached only if the new weapon supplies
			// one.
			if (this.mNormalAttackSKill != null)
			{
				this.UnAttachSkillAbility(this.mNormalAttackSKill);
			}
			this.mNormalAttackSKill = null;
			if (weaponData != null && weaponData.mNormalSkillData != null)
			{
				this.mNormalAttackSKill = this.AttachSkillAbility(weaponData.mNormalSkillData);
				this.mNormalAttackSKill.ActivateAbility();
			}

			if (this.mCurWeaponData != null && this.mCurWeaponData.SkillList != null)
			{
				// The old weapon's skills are found by id. GetSkillAbility returns the first skill
				// with that id.
				foreach (SkillDataObject item in this.mCurWeaponData.SkillList)
				{
					this.UnAttachSkillAbility(this.GetSkillAbility(item.Id));
				}
			}

			if (weaponData != null && weaponData.SkillList != null)
			{
				foreach (SkillDataObject item in weaponData.SkillList)
				{
					SkillAbilityEntity skill = this.AttachSkillAbility(item);
					skill.ActivateAbility();

					// Skill levels come from the user's saved level table for this weapon, keyed
					// by skill id. They are set after the skill has been activated.
					Serialization.SerializableDictionary<string, int> skillLevels = UserModel.Instance.mWeapons[weaponData.Id];
					if (skillLevels != null)
					{
						skill.mLevel = skillLevels[item.Id];
					}
				}
			}

			// The weapon is stored last so that the difference calculation and skill removal above
			// still see the previous weapon.
			this.mCurWeaponData = weaponData;
		}
	}
}
