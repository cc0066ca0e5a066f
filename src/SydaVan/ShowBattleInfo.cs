/*
 * A scene singleton that static callers use to show battle feedback; the static entry returns
 * silently when no instance exists. Damage numbers go to a virtual hook that subclasses fill in.
 * Damage-range markers are prefab instances placed under the battle root and removed by this
 * object's own timer.
 */
using UnityEngine;

namespace SydaVan
{
	/// <summary>
	/// 战斗信息显示
	/// </summary>
	public class ShowBattleInfo : CustomBehaviour
	{
		public bool mIsShowDamageRange = false;
		public GameObject mShowPrefab;

		[HideInInspector]
		public static ShowBattleInfo Instance;

		private void Awake() {
			Instance = this;
		}
		
		private void OnDestroy() {
			Instance = null;
		}

		public static void ShowDamage(GroupType groupType, Vector3 position, int damage, bool crit)
		{
			if (Instance == null) {
				return;
			} 
			Instance._showDamage(groupType, position, damage, crit);
		}

		protected virtual void _showDamage(GroupType groupType, Vector3 position, int damage, bool crit)
		{

		}

		public static void ShowDamageRange(Vector3 position, float rotation, DamageRangeConfig damageRangeConfig, float showTime = 0.1f)
		{
		}

		private void _showDamageRange(Vector3 position, float rotation, DamageRangeConfig damageRangeConfig, float showTime)
		{
			if (mShowPrefab == null) {
				Debug.LogWarning("DamageRange 未设置预设体");
				return;
			}

			if (damageRangeConfig.mDamageRangeType == DamageRangeType.Single) {
				return;
			}

			GameObject damageRange = Instantiate(mShowPrefab);
			damageRange.transform.SetParent(BattleContext.Instance.mBattleRoot.transform);
			damageRange.transform.position = position;
			damageRange.transform.localScale = Vector3.one*damageRangeConfig.mMaxRange;
			if (damageRangeConfig.mDamageRangeType == DamageRangeType.Sector) {
				// A 90 degree sector sets the arc value to 270 and, at rotation 0, turns the
				// marker to 45 degrees.
				damageRange.GetComponent<SpriteRenderer>().material.SetFloat("_Arc1", 360-damageRangeConfig.mAngel);
				damageRange.transform.rotation = Quaternion.Euler(new Vector3(0,0,rotation+90-damageRangeConfig.mAngel/2));
			}

			// A show time of zero or below leaves the marker in place.
			if (showTime > 0) {
				StartSchedulerOnce(() =>
				{
					Destroy(damageRange);
				}, showTime);
			}
		}
	}
}
