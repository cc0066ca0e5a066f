/*
 * Editor-made unit definitions: the default model and its scale, per-weapon model overrides,
 * display and AI flags, a default normal attack, base integer stats, and the skills and buffs the
 * unit starts with.
 */
using System.Collections.Generic;
using Sirenix.Serialization;
using UnityEngine;

namespace SydaVan
{
    /// <summary>
    /// Pairs a weapon type with the model and scale to use when the unit holds that weapon.
    /// </summary>
    public class ModelInfo
    {
        public WeaponType WeaponType;
        public GameObject UnitMode;
        public float UnitModeScale = 1;
    }
    
    [CreateAssetMenu(fileName = "Unit_Unknow", menuName = "数据配置/单位配置")]
    [ConfigType("Unit")]
    public class UnitDataObject : CustomSerializedScriptableObject
    {
        public GameObject UnitMode;
        
        public bool IsHideHp = false;
        
        public bool IsNotNeedKill = false;
        
        public SkillDataObject DefaultNormalAttack;
        
        public bool IsAIEnable = false;
        
        public UnitAIDataConfig AIData;
        

        /// <summary>
        /// Each entry supplies a weapon-specific model; UnitMode and UnitModeScale are the unit's
        /// own defaults.
        /// </summary>
        public List<ModelInfo> mWeaponModelList = new List<ModelInfo>();
        
        public float UnitModeScale = 1;
        
        
        /// <summary>
        /// Plain integer base stats, each with a fixed default value.
        /// </summary>
        public int HP = 100;
        public int Attack = 10;
        public int MoveSpeed = 5;
        public int AttackSpeed = 5;
        public int CritProbability = 5;
        public int CritMultiplier = 5;
        

        [Space(20)]
        public List<SkillDataObject> SkillList = new List<SkillDataObject>();
        
        [Space(20)]
        public List<BuffDataObject> BuffList = new List<BuffDataObject>();
    }
}
