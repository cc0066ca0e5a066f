/*
 * Holds the state of one battle as a scene singleton: the two team lists, the player unit, the run
 * status and a time scale. Unit views register their entities through AddUnitEntity when they
 * start, and RemoveUnitEntity takes them out again, raising the player-dead and team-clear events
 * and setting GameOver. Target searches and area queries read the same lists, measure distance to
 * each unit's border and skip damage-immune units. Awake has to run before any unit initializes,
 * because it creates the MasterEntity that units are parented to; each frame that entity tree is
 * advanced with the scaled delta.
 */
using System.Collections.Generic;
using System.Linq;
using ET;
using SydaVan.Core;
using UnityEngine;

namespace SydaVan
{
	/// <summary>
	/// 战斗上下文
	/// </summary>
	public class BattleContext : CustomBehaviour
	{
		
		/// <summary>
		/// Set in Awake and cleared in OnDestroy, so it is null before the battle object exists and
		/// after it is gone.
		/// </summary>
		public static BattleContext Instance;
		
		[HideInInspector]
		public GameObject mBattleRoot;
		public List<UnitEntity> mSelfTeamList { get; set; } = new List<UnitEntity>();
		public List<UnitEntity> mEnemyTeamList { get; set; } = new List<UnitEntity>();

		[HideInInspector]
		public UnitEntity mPlayerUnit;

		public bool mIsRunning
		{
			get { return mGameStatus == BattleStatus.Running; }
		}

		public bool mIsAIEnable { get; set; } = true;
		public float mTimeDelta
		{
			// Scaled by mTimeSclae, so a scale of 0.5 halves each step and a scale of 0 makes it
			// 0.
			get { return Time.deltaTime * mTimeSclae; }
		}
		public float mFixedDeltaTime
		{
			get { return Time.fixedDeltaTime * mTimeSclae; }
		}

		[HideInInspector]
		public BattleStatus mGameStatus;
		/// <summary>
		/// Multiplies the frame and fixed deltas, the MasterEntity update and animator speeds in
		/// unit views. CustomBehaviour timers run on unscaled time and ignore it.
		/// </summary>
		[HideInInspector]
		public float mTimeSclae = 1;

		public bool mAutoStartBattle = true;
		public EventManager mEventManager;

		public event System.Action OnEnemyClear;
		public event System.Action OnSelfClear;
		public event System.Action OnPlayerDead;
		public event System.Action<float> OnFixedUpdate;

		private void Awake()
		{
			mBattleRoot = gameObject;
			Instance = this;
			// Created here rather than in Start, because unit views parent their entities to
			// MasterEntity.Instance during their own Start.
			MasterEntity.Create();
			mEventManager = Entity.Create<EventManager>(null);
		}

		private void Start()
		{
			if (mAutoStartBattle) {
				StartBattle();
			}
		}

		private void OnDestroy()
		{
			MasterEntity.Destroy();
			Instance = null;
		}

		protected override void Update()
		{
			// Runs this object's own timers on unscaled time first, then advances the entity tree
			// with the scaled delta.
			base.Update();
			MasterEntity.Instance.Update(Time.deltaTime * mTimeSclae);
		}

		protected void FixedUpdate()
		{
			OnFixedUpdate?.Invoke(Time.fixedDeltaTime*mTimeSclae);
		}

		public void StartBattle()
		{
			mGameStatus = BattleStatus.Running;
		}

		/// <summary>
		/// Units whose group is neither SelfTeam nor EnemyTeam are not tracked. They never count
		/// toward a team clear and never appear in searches.
		/// </summary>
		public void AddUnitEntity(UnitEntity unitEntity)
		{
			GroupType groupType = unitEntity.mGroupType;
			switch (groupType) {
				case GroupType.SelfTeam:
					mSelfTeamList.Add(unitEntity);
					break;
				case GroupType.EnemyTeam:
					mEnemyTeamList.Add(unitEntity);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Picks the list from the unit's current mGroupType, so the group must be the same as when
		/// the unit was added. After GameOver no events fire. Otherwise the player-dead check runs
		/// first. An empty self team then ends the game and takes priority over an empty enemy
		/// team, which only raises OnEnemyClear and leaves the status unchanged.
		/// </summary>
		public void RemoveUnitEntity(UnitEntity unitEntity)
		{
			GroupType groupType = unitEntity.mGroupType;
			switch (groupType) {
				case GroupType.SelfTeam:
					mSelfTeamList.Remove(unitEntity);
					break;
				case GroupType.EnemyTeam:
					mEnemyTeamList.Remove(unitEntity);
					break;
				default:
					break;
			}

			if (mGameStatus == BattleStatus.GameOver) {
				return;
			}

			if (unitEntity == mPlayerUnit) {
				OnPlayerDead?.Invoke();
			}
			
			if (mSelfTeamList.Count == 0) {
				Log.Debug("失败");
				mGameStatus = BattleStatus.GameOver;
				OnSelfClear?.Invoke();
			} else if (mEnemyTeamList.Count == 0) {
				Log.Debug("敌人死亡");
				OnEnemyClear?.Invoke();
			}
		}

		/// <summary>
		/// Returns the unit with the smallest border distance within range, or null. A negative
		/// range means unlimited. Because the comparison is strict, the first unit wins a tie:
		/// distances 3, 2, 2 pick the second unit.
		/// </summary>
		private UnitEntity FindNearTarget(List<UnitEntity> list, Vector3 centerPosition, float range = float.MaxValue)
		{
			if (range < 0) {
				range = float.MaxValue;
			}
			UnitEntity result = null;
			float lastRange = float.MaxValue;
			foreach (var unitEntity in list) {
				if (unitEntity.mIsImmuneDamage) {
					continue;
				}
				float nowDistance = GameFunction.DistancePointToUnitBorder(centerPosition, unitEntity);
				if (nowDistance > range) {
					continue;
				}

				if (nowDistance < lastRange) {
					lastRange = nowDistance;
					result = unitEntity;
				}
			}
			return result;
		}

		private UnitEntity FindNearEnemy(UnitEntity unitEntity, float maxDistance = float.MaxValue)
		{
			// A limit of zero or below finds no enemy at all.
			if (maxDistance <= 0) {
				return null;
			}
			var enemys = unitEntity.mGroupType == GroupType.SelfTeam ? mEnemyTeamList : mSelfTeamList;
			return FindNearTarget(enemys, unitEntity.mPosition, maxDistance);
		}

		private UnitEntity FindNearFriend(UnitEntity unitEntity, float maxDistance = float.MaxValue)
		{
			// Unlike the enemy search, a zero limit returns the caller itself. The caller is not
			// skipped in the list either, so it can be its own nearest friend.
			if (maxDistance <= 0) {
				return unitEntity;
			}
			var friends = unitEntity.mGroupType == GroupType.SelfTeam ? mSelfTeamList : mEnemyTeamList;
			return FindNearTarget(friends, unitEntity.mPosition, maxDistance);
		}

		public UnitEntity FindNearUnit(UnitEntity unitEntity, GroupType groupType, float maxDistance = float.MaxValue)
		{
			// Only negative limits become unlimited here; zero passes through to the friend and
			// enemy helpers, which each treat it differently. Any group other than the two teams
			// searches both lists together.
			maxDistance = maxDistance < 0 ? float.MaxValue : maxDistance;
			if (groupType == GroupType.SelfTeam) {
				return FindNearFriend(unitEntity, maxDistance);
			} 
			
			if (groupType == GroupType.EnemyTeam) {
				return FindNearEnemy(unitEntity, maxDistance);
			} 
			
			List<UnitEntity> list = mSelfTeamList.Concat(mEnemyTeamList).ToList();
			return FindNearTarget(list, unitEntity.mPosition, maxDistance);
		}

		/// <summary>
		/// 根据给定的范围参数确定GroupType中的所有单位
		/// </summary>
		/// <param name="damageRangeConfig">伤害范围信息</param>
		/// <param name="centerPoint">范围选取参考点</param>
		/// <param name="affectGroupType">范围内求取的分组类型</param>
		public List<UnitEntity> GetTargetUnits(DamageRangeConfig damageRangeConfig, 
			UnitEntity targetUnit, Vector3 centerPoint, 
			float rotation,
			GroupType affectGroupType, 
			GroupType attackerGroupType)
		{
			// The query group is tested as bit flags below, so a combined value can select both
			// teams.
			GroupType queryGroupType = GameFunction.ConverGroup(attackerGroupType, affectGroupType);
			List<UnitEntity> units = new List<UnitEntity>();
			switch (damageRangeConfig.mDamageRangeType)
			{
				case DamageRangeType.Single:
					// Single hits only the given target, and only if its group shares a flag with
					// the query.
					if (targetUnit != null && (targetUnit.mGroupType & queryGroupType) != 0)
					{
						units.Add(targetUnit);
					}
					break;
				case DamageRangeType.Circle:
					units = GetUnitsByCircleRange(centerPoint, damageRangeConfig.mMinRange, damageRangeConfig.mMaxRange, queryGroupType);
					break;
				case DamageRangeType.Sector:
					// The sector spans half the angle on each side of the rotation: rotation 90
					// with angle 60 gives 60 to 120.
					float startAngel = MathHelper.FixAngle(rotation - damageRangeConfig.mAngel / 2);
					float endAngel = MathHelper.FixAngle(rotation + damageRangeConfig.mAngel / 2);

					List<UnitEntity> unitsInCircle = GetUnitsByCircleRange(centerPoint, damageRangeConfig.mMinRange, damageRangeConfig.mMaxRange, queryGroupType);
					foreach (var unit in unitsInCircle)
					{
						float unitRotation = MathHelper.GetRotationByDirection(unit.mPosition - centerPoint);
						// When the start lies above the end, the arc crosses 0/360. For 340 to 40,
						// a unit passes if its angle is at least 340 or at most 40.
						if (endAngel > startAngel)
						{
							if (unitRotation >= startAngel && unitRotation <= endAngel)
							{
								units.Add(unit);
							}
						}
						else
						{
							if (unitRotation >= startAngel && unitRotation <= 360)
								units.Add(unit);
							if (unitRotation >= 0 && unitRotation <= endAngel)
								units.Add(unit);
						}
					}
					break;
			}
			// Range types with no case here return the empty list.
			return units;
		}

		

		//获取某个范围内的对象
		public List<UnitEntity> GetUnitsByCircleRange(Vector3 centerPosition, float minRange, float maxRange, GroupType targetGroupType)
		{
			// Both bounds are inclusive border distances. Self-team matches come before enemy
			// matches in the result.
			List<UnitEntity> units = new List<UnitEntity>();
			if ((targetGroupType & GroupType.SelfTeam) != 0)
			{
				foreach(var unitEntity in mSelfTeamList) {
					if (unitEntity.mIsImmuneDamage) {
						continue;
					}
					float distance = GameFunction.DistancePointToUnitBorder(centerPosition, unitEntity);
					if (distance <= maxRange && distance >= minRange)
					{
						units.Add(unitEntity);
					}
				}
			}
			if ((targetGroupType & GroupType.EnemyTeam) != 0)
			{
				foreach (var unitEntity in mEnemyTeamList) {
					if (unitEntity.mIsImmuneDamage) {
						continue;
					}
					float distance = GameFunction.DistancePointToUnitBorder(centerPosition, unitEntity);
					if (distance <= maxRange && distance >= minRange)
					{
						units.Add(unitEntity);
					}
				}
			}
			return units;
		}
	}
}
