/*
 * Holds the settings for SkillExecution_DeadSkill: a skill data object and a unit deletion delay
 * that defaults to 4.
 */
using UnityEngine;

namespace SydaVan
{
    // 配置内容
    [Skill("亡语",3,typeof(SkillExecution_DeadSkill))]

    public class SkillConfig_DeadSkill : SkillConfigBase
    {
        protected override string InfoLabel { get; set; } = "亡语，死亡并触发技能";
        public SkillDataObject mSkillData;
        public float mDeleteUnitDelayTime = 4f;
    }
}
