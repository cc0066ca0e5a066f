/*
 * Editor-made buff definitions. Each asset holds a description, stacking settings, a default
 * duration and a status type. It also holds tunable parameters, nested child buffs, attribute
 * modifiers, event entries and expand-ability configs. The stacking limit is kept between 1 and
 * 100 only by the inspector slider, and the asset-menu attribute lets designers create these
 * assets from the editor.
 */
using System;
using System.Collections.Generic;
using Sirenix.Serialization;
using UnityEngine;

namespace SydaVan
{
    /// <summary>
    /// One attribute change: which attribute, which operator and the integer operand.
    /// </summary>
    public class AttributeModify
    {
        public AttributeType NumericType;
        public OperatorType OperatorType;
        public int Value;
    }
    
    
    
    /// <summary>
    /// Gives designers a create-asset entry whose new file starts out named Buff_Unknow.
    /// </summary>
    [CreateAssetMenu(fileName = "Buff_Unknow", menuName = "数据配置/Buff配置")]
    [ConfigType("Buff")]
    public class BuffDataObject : CustomSerializedScriptableObject
    {
        [TextArea] public string Description = "描述未设置";

        public bool IsEnableHeap;
        /// <summary>
        /// Range only limits the inspector slider; a value written any other way can fall outside
        /// 1–100.
        /// </summary>
        [Range(1,100)]
        public int MaxHeapCount = 5;

        /// <summary>
        /// Default of -1 until a designer sets a duration.
        /// </summary>
        public float DefaultContinueTime = -1;

        public StatusType StatusType = StatusType.None;

        [Space(20)]
        public List<SkillParameter> ParameterList = new List<SkillParameter>();

        /// <summary>
        /// Entries are other buff assets, so a buff can nest further buff definitions.
        /// </summary>
        public List<BuffDataObject> ChildBuffList = new List<BuffDataObject>();

        public List<AttributeModify> AttributeModifyList = new List<AttributeModify>();

        public List<EventData> EventDataList = new List<EventData>();

        public List<BuffExpandAbilityConfigBase> BuffExpandAbilityList = new List<BuffExpandAbilityConfigBase>();
        
        
        public GameObject TargetEffect;

        public bool BuffExpand;


        /// <summary>
        /// Appends a new event entry that already has IsEventTrigger switched on.
        /// </summary>
        void AddEventData()
        {
            this.EventDataList.Add(new EventData
            {
                IsEventTrigger = true
            });
        }
    }

    /// <summary>
    /// A tunable number with a growth amount, plus a free-text note for designers.
    /// </summary>
    public class SkillParameter
    {
        public float Value;

        public float Grow;
        
        public string Note = "备注";
    }
}
