/*
 * Ordered list of skills played as a basic-attack combo; each item pairs a skill with its unscaled
 * window for chaining the next hit.
 */
using System.Collections.Generic;
using UnityEngine;
namespace SydaVan
{
    public class ComboSkillItem
    {
        public SkillDataObject mSkillData;
        public float mComboTime = 0.6f;
    }
    [Skill("普攻连招", 2, typeof(SkillExecution_NormalAttackCombo))]
    public class SkillConfig_NormalAttackCombo : SkillConfigBase
    {
        protected override string InfoLabel { get; set; } = "普攻连招";
        public List<ComboSkillItem> mComboList = new List<ComboSkillItem>();
    }
}
