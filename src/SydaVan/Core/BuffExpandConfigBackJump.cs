/*
 * Settings for the back-jump reaction: whether the hit is cancelled, the slide distance and the
 * effect played during the slide.
 */
using UnityEngine;

namespace SydaVan.Core {
	/// <summary>
	/// 受击后跳 buff 配置
	/// </summary>
    
	[Buff("受击后跳", 1, typeof(BuffExpandAbilityBackJump))]
	public class BuffExpandConfigBackJump : BuffExpandAbilityConfigBase
	{
		public bool mIngoreDamage;
		public float mLength = 1;
		public EffectConfig mEffect = new EffectConfig();
	}
}
