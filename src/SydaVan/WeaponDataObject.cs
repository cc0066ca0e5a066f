/*
 * Editor-made weapon definitions: shop icon and model, weapon type, gold and diamond prices, a
 * description, integer stat values, one normal-attack skill and a list of further skills.
 */
using System.Collections.Generic;
using Sirenix.Serialization;
using UnityEngine;

namespace SydaVan
{
    [CreateAssetMenu(fileName = "Weapon_Unknow", menuName = "数据配置/武器配置")]
    [ConfigType("Weapon")]
    public class WeaponDataObject : CustomSerializedScriptableObject
    {
       

        public Sprite WeaponIcon;

        public GameObject WeaponModel;

        public WeaponType WeaponType;
        
        public int Gold = 1;
        public int Diamond = 1;
        
        [TextArea]
        public string Description = "武器描述未设置";

        /// <summary>
        /// Integer stat values the weapon carries, each starting at its own default.
        /// </summary>
        public int HP = 100;
        public int Attack = 1;
        public int CritRate = 1;
        public int CritDamage = 1;
        public int AttackSpeed = 1;
        public int MoveSpeed = 1;
        public int MaxAnger = 1;
        public int RecoverAnger = 1;

        /// <summary>
        /// The weapon's normal attack; the extra skills are listed separately below.
        /// </summary>
        [Space(20)]
        public SkillDataObject mNormalSkillData;

        [Space(20)]
        public List<SkillDataObject> SkillList = new List<SkillDataObject>();
    }
}
