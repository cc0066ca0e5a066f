/*
 * Drives a unit's animator and floating HP bar and tints the body when the unit is hit. The
 * animator is read from the first child, so it is fetched again after a weapon switch that may
 * replace the model. The HP bar is created in Start and repositioned below the unit each frame
 * until the unit dies, when it is destroyed.
 */
using UnityEngine;

namespace SydaVan
{
	/// <summary>
	/// 游戏的单位(移动角色)显示
	/// </summary>
	public class GameUnitView : UnitViewBase
	{
		/// <summary>
		/// 角色的动画控制
		/// </summary>
		private Animator mAnimator;

		public GameObject mHpRoot;
		
		private RoleHpWeight mRoleHpCtrl;

		public override void Start()
		{
			base.Start();
			mAnimator = GetAnimator();
			AddHpWeight();
		}

		protected override void Update()
		{
			base.Update();

			if (mRoleHpCtrl == null) {
				return;
			}
			if (mUnitEntity.mIsDead) {
				Destroy(mRoleHpCtrl.gameObject);
				mRoleHpCtrl = null;
				return;
			}
			mRoleHpCtrl.transform.rotation = Quaternion.Euler(0,0,0);
			// Keeps the bar two model radii below the unit's position.
			mRoleHpCtrl.transform.position = mUnitEntity.mPosition + new Vector3(0, -mAnimationConfig.mModeRadius*2, 0);
			float hp = mUnitEntity.mAttributeComponent[AttributeType.Hp];
			float maxHp = mUnitEntity.mAttributeComponent[AttributeType.MaxHP];
			mRoleHpCtrl.UpdateHp(hp/maxHp);
		}
		
		private Animator GetAnimator() {
			return transform.GetChild(0).GetComponent<Animator>();
		}

		public override void SwitchWeapon(WeaponDataObject weaponData)
		{
			base.SwitchWeapon(weaponData);
			mAnimator = GetAnimator();
		}

		public override void PlayAnimation(AnimationType animationType,
			float speed = 1)
		{
			animationType = mAnimationConfig.ConvertAnimationType(animationType);
			// Multiplied by the battle time scale, so speed 1 at scale 0.5 plays at half speed.
			// Playing on layer 0 from normalized time 0 restarts the state.
			mAnimator.speed = speed*BattleContext.Instance.mTimeSclae;
			mAnimator.Play(animationType.ToString(),0,0);
		}

		public override void SetAnimationSpeed(float speed)
		{
			speed = speed*BattleContext.Instance.mTimeSclae;
			mAnimator.speed = speed;
		}

		public override void OnHited()
		{
			if (mAnimationConfig.mBodySprite == null) {
				return;
			}
			// Cancelling the pending restore keeps the tint on until 0.3 s after the last of
			// several quick hits. The value -1 means no restore is pending, since real ids start
			// at 2.
			if (mSchedulerId >= 0) {
				RemoveScheduler(mSchedulerId);
			}
			mAnimationConfig.mBodySprite.color = new Color(1.0f, 0.5f, 0.5f);
			mSchedulerId = StartSchedulerOnce(() => {
				mAnimationConfig.mBodySprite.color = Color.white;
				mSchedulerId = -1;
			},0.3f);
		}
		
		
		private long mSchedulerId = -1;


		private void AddHpWeight() {
			if (mUnitEntity.mUnitDataObject.IsHideHp) {
				return;
			}
			var animationConfig = GetComponentInChildren<AnimationConfig>();
			if (animationConfig == null) {
				return;
			}

			GameObject hpWeight = Instantiate(mHpRoot);
			hpWeight.transform.SetParent(transform);
			// Scales relative to a radius of 0.5, so a radius of 1 doubles the bar.
			hpWeight.transform.localScale = Vector2.one  * (mAnimationConfig.mModeRadius/0.5f);
			hpWeight.transform.rotation = Quaternion.Euler(0,0,0);
			hpWeight.transform.position = mUnitEntity.mPosition + new Vector3(0, -animationConfig.mModeRadius*2, 0);
			mRoleHpCtrl = hpWeight.GetComponent<RoleHpWeight>();
			mRoleHpCtrl.InitItem();
		}
	}
}
