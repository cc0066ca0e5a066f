/*
 * A data asset for one skill, created from the editor menu. It holds the icon, text, mana cost,
 * cool-down, range, animation, sound, release effect, parameters and the template config that
 * picks the execution.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SydaVan
{
    [CreateAssetMenu(fileName = "Skill_Unknow", menuName = "数据配置/技能配置")]
    [ConfigType("Skill")]
    public class SkillDataObject : CustomSerializedScriptableObject
    {
        public Sprite SkillIcon;

        [TextArea]
        public string Description = "技能描述未设置";

        public int MP;

        /// <summary>
        /// Cool-down in seconds.
        /// </summary>
        public float ColdTime;

        public float ReleaseRange = 1;

        public bool IsNormalAttack;

        /// <summary>
        /// Like IsNormalAttack, this makes a normal skill reset the executor's attack cool-down
        /// when its wind-up ends.
        /// </summary>
        public bool IsReleaseWithNormalAttack;

        public AnimationType mAnimationType = AnimationType.Attack;

        public AudioClip mSkillAudioClip;

        public EffectConfig mSkillReleaseEffect = new EffectConfig();

        public List<SkillParameter> SkillParameterList = new List<SkillParameter>();

        /// <summary>
        /// Its class's [Skill] attribute names the SkillExecution that runs the skill.
        /// </summary>
        public SkillConfigBase SkillTemplateConfig;
    }
}
