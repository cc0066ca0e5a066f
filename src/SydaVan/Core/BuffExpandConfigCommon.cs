using UnityEngine;

namespace SydaVan.Core {
	/// <summary>
	/// 怪物 公共 buff 配置
	/// </summary>
    
	[Buff("怪物公用Buff", 1, typeof(BuffExpandAbilityCommon))]
	public class BuffExpandConfigCommon : BuffExpandAbilityConfigBase
	{
		public float mSlideLen = 0.6f;
		public float mSlideSpeed = 5;
		public float mLockTime = 0.5f;
	}
}
