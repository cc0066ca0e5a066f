/*
 * Connects a scene object to its battle entity. Start calls InitUnit, which creates a UnitEntity
 * under MasterEntity from mUnitData, attaches the view component, hands over the nav agent and
 * sizes the collider to the model radius. InitUnit then registers the unit with BattleContext and
 * finally calls AfterInit to set its stats. Each frame the entity's attributes are copied into the
 * public fields. A weapon switch can replace both the body model and the weapon child.
 * BattleContext and MasterEntity must already exist when Start runs.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SydaVan
{
	public abstract class UnitViewBase : CustomBehaviour
	{
		public UnitEntity mUnitEntity;
		public UnitDataObject mUnitData;
		public GroupType mGroupType;
		public bool mIsSelf = false;
		[HideInInspector]
		public Rigidbody2D mRigidbody;

		/// <summary>
		/// These fields are refreshed from the attribute component each frame, so any value written
		/// to them is overwritten on the next frame.
		/// </summary>
		public int mHp;
		public int mMaxHp;
		public float mAttackInterval;
		public int mAttack;
		public float mMoveSpeed;
		public float mCritRate;
		public int mCritMulti;


		public AnimationConfig mAnimationConfig { get; private set; }
		public virtual void Start()
		{
			InitUnit();
		}

		public virtual void InitUnit() {
			mUnitEntity = Entity.CreateWithParent<UnitEntity>(MasterEntity.Instance, mUnitData);
			mUnitEntity.mUnitViewComponent = mUnitEntity.AddComponent<UnitViewComponent>(gameObject);
			// 一些添加可以组件的步骤放在AddComponent函数里面
			var navMeshAgent = GetComponent<SydaVan.NavMeshAgent2D>();
			// The player's agent is disabled, so the player object needs a NavMeshAgent2D. Other
			// units that have an agent hand it to the motion component.
			if (mIsSelf) {
				navMeshAgent.enabled = false;
			} else if (navMeshAgent != null) {
				mUnitEntity.mMotionComponent.mNavMeshAgent = navMeshAgent;
			}

			mAnimationConfig = GetComponentInChildren<AnimationConfig>();
			mRigidbody = GetComponent<Rigidbody2D>();
			// The group must be set before the unit is registered, because AddUnitEntity picks the
			// team list from it.
			mUnitEntity.mGroupType = mGroupType;
			var position = transform.position;
			position.z = mIsSelf ? -7 : -6;
			mUnitEntity.mPosition = position;
			// Units flagged IsNotNeedKill stay out of the team lists, so they neither block a team
			// clear nor show up in target searches.
			if (!mUnitData.IsNotNeedKill) {
				BattleContext.Instance.AddUnitEntity(mUnitEntity);
			}
			var circleCollider2D = gameObject.GetComponent<CircleCollider2D>();
			circleCollider2D.radius = mAnimationConfig.mModeRadius;
			
			if (navMeshAgent != null) {
				navMeshAgent.radius = mAnimationConfig.mModeRadius;
			}

			if (mIsSelf) {
				BattleContext.Instance.mPlayerUnit = mUnitEntity;
				gameObject.tag = Constant.TAG_PLAYER;
				circleCollider2D.isTrigger = false;
				gameObject.layer = 15;
			}

			AfterInit();
		}

		public void UpdateMode(GameObject unitMode, float unitModeScale) {
			if (mUnitData != null && unitMode != null) {
				GameObject modeObj = null;
				// 处于播放模式时候，模型替换
				if (Application.isPlaying) {
					var child = transform.GetChild(0);
					if (child != null) {
						Destroy(child.gameObject);
						transform.DetachChildren();
					}

					modeObj = Instantiate(unitMode);
				}

				if (modeObj == null) {
					return;
				}
				modeObj.transform.SetParent(transform);
				modeObj.transform.localPosition = Vector3.zero;
				modeObj.transform.localScale = Vector3.one;
				modeObj.transform.localRotation = Quaternion.Euler(Vector3.zero);
				transform.localScale = Vector3.one*unitModeScale;
			}
		}


		protected override void Update()
		{
			base.Update();
			UpdateProperty();
		}

		private void UpdateProperty() {
			if (mUnitEntity != null) {
				mHp = mUnitEntity.mAttributeComponent[AttributeType.Hp];
				mMaxHp = mUnitEntity.mAttributeComponent[AttributeType.MaxHP];
				mAttack = mUnitEntity.mAttributeComponent[AttributeType.AttackPower];
				mMoveSpeed = mUnitEntity.mAttributeComponent[AttributeType.MoveSpeed];
				
				
				// Both values are stored as percentages: a probability of 10 becomes 0.1, and a
				// multiplier of 50 becomes 150.
				mCritRate = mUnitEntity.mAttributeComponent[AttributeType.CritProbability]/100f;
				mCritMulti = mUnitEntity.mAttributeComponent[AttributeType.CritMultiplier] + 100;
				mAttackInterval = mUnitEntity.mAttributeComponent.mAttackInterval;
			}
		}

		

		/// <summary>
		/// 播放动画
		/// </summary>
		/// <param name="animationType">动画类型</param>
		public abstract void PlayAnimation(
			AnimationType animationType,
			float speed = 1);

		public virtual void SetAnimationSpeed(float speed) {
			
		}

		public virtual void OnHited()
		{
		}
			
		
		public virtual void SwitchWeapon(WeaponDataObject weaponData) {
			// If there is no model entry for this weapon type, nothing changes.
			var model = mUnitEntity.mUnitDataObject.mWeaponModelList.Find(e=>e.WeaponType == weaponData.WeaponType);
			if (model == null) {
				return;	
			}

			if (model.UnitMode != null) {
				UpdateMode(model.UnitMode, model.UnitModeScale);
			}
			// 武器的模型
			// 替换模型，切换武器的模型
			mAnimationConfig = GetComponentInChildren<AnimationConfig>();
			var weaponNode = mAnimationConfig.GetModelPoint(ViewPointType.WeaponBind);
			if (weaponNode == null) {
				return;
			}
			// The replacement takes the old node's name, so the weapon bind point needs an
			// existing child.
			var oldModel = weaponNode.transform.GetChild(0);
			Destroy(oldModel.gameObject);

			var node = Instantiate(weaponData.WeaponModel);
			node.name = oldModel.name;
			node.transform.SetParent(weaponNode.transform);
			node.transform.localPosition = Vector3.zero;
			node.transform.localScale = Vector3.one;
			node.transform.localRotation = Quaternion.Euler(Vector3.zero);
		}
		
		public virtual void AfterInit()
		{
			AttributeComponent attributeComponent = mUnitEntity.mAttributeComponent;
			// The player's base stats come from the current level's table, or from fixed defaults
			// when the level has no entry.
			if (mIsSelf) {
				var playerData = StaticDataInterface.UserPlayer.GetPlayerDataByLevel(UserModel.Instance.mCurLevel);
				if (playerData == null) {
					attributeComponent[AttributeType.MaxHPBase] += 100;
					attributeComponent[AttributeType.AttackPowerBase] += 10;
					attributeComponent[AttributeType.AttackSpeedBase] += 100;
					attributeComponent[AttributeType.MoveSpeedBase] += 5;
					attributeComponent[AttributeType.CritProbabilityBase] += 10;
					attributeComponent[AttributeType.CritMultiplierBase] += 50;
				} else {
					attributeComponent[AttributeType.MaxHPBase] += playerData.Hp;
					attributeComponent[AttributeType.AttackPowerBase] += playerData.Attack;
					attributeComponent[AttributeType.AttackSpeedBase] += playerData.AttackSpeed;
					attributeComponent[AttributeType.MoveSpeedBase] += playerData.MoveSpeed;
					attributeComponent[AttributeType.CritProbabilityBase] += playerData.CritRate;
					attributeComponent[AttributeType.CritMultiplierBase] += playerData.CritDamage;
				}
				// 换装备
				var weaponData = StaticDataInterface.WeaponInfo.GetData(UserModel.Instance.mCurWearWeaponID);
				mUnitEntity.SwitchWeapon(weaponData);
				// Set after the stat additions and the weapon switch, so current HP starts equal
				// to the max HP at that point.
				attributeComponent[AttributeType.HpBase] = attributeComponent[AttributeType.MaxHP];
			} else {
				// 怪物的数值要计算难度系数
				if (mGroupType == GroupType.EnemyTeam) {
					// Enemy HP and attack are scaled by coefficient^(level-1) and truncated to
					// int. A coefficient of 1.2 at level 3 gives 1.44, so 100 HP becomes 144;
					// level 1 leaves both unchanged.
					var multi = System.Math.Pow(GameManager.Instance.mDifficultLevelCoefficient, GameManager.Instance.mDifficultLevel - 1);
					attributeComponent[AttributeType.MaxHPBase] = (int)(attributeComponent[AttributeType.MaxHPBase] * multi);
					attributeComponent[AttributeType.AttackPowerBase]= (int)(attributeComponent[AttributeType.AttackPowerBase] * multi);
				}
			}
		}
	}
}
