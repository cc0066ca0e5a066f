/*
 * Base for configurable actions: Label and ActionType come from the class's own Action attribute,
 * and CreateExecution turns the action plus an ExecData context into a runnable execution entity
 * whose executor is resolved through mExcutorUnit.
 */
using System;
using ET;
using UnityEngine;

namespace SydaVan
{
    /// <summary>
    /// Every concrete subclass needs its own Action attribute; because it is declared Inherited =
    /// false, a subclass without one makes Label, ActionType and CreateExecution dereference null.
    /// </summary>
    public abstract class ActionBase : ExcutionReason
    {
        /// <summary>
        /// 动作标签
        /// </summary>
        public virtual string Label => ((ActionAttribute)Attribute.GetCustomAttribute(this.GetType(), typeof(ActionAttribute))).Type;
        /// <summary>
        /// 动作类型
        /// </summary>
        public ActionType ActionType => (ActionType)((ActionAttribute)Attribute.GetCustomAttribute(this.GetType(), typeof(ActionAttribute))).Order;
        /// <summary>
        /// 唯一id
        /// </summary>
        [HideInInspector]
        public long UniqueId = IdGenerater.GenerateId();
        /// <summary>
        /// 是否启用
        /// </summary>
        public bool Enable = true;
        /// <summary>
        /// 行为是否等待结束再执行下一个行为
        /// </summary>
        public bool mWaitEnd = true;
        /// <summary>
        /// 执行动作实体对象
        /// </summary>
        public UnitFinder mExcutorUnit;

        public ActionBase() { }
        /// <summary>
        /// Only this constructor builds mExcutorUnit; with the parameterless one it stays null
        /// until set, and CreateExecution needs it.
        /// </summary>
        public ActionBase(ActionExcutionReason reason) : base(reason)
        {
            mExcutorUnit = new UnitFinder(reason);
        }

        public ActionExecutionEntity CreateExecution(ExecData execData)
        {
            var data = new ExecutionIncomingData()
            {
                mIncomingData = this,
                mExecData = execData
            };
            var attr = (ActionAttribute)Attribute.GetCustomAttribute(this.GetType(), typeof(ActionAttribute));
            // The attribute's execution type must derive from ActionExecutionEntity, otherwise the
            // as-cast gives null and the next line throws.
            var exection = Entity.Create(attr.ExcutionType, data) as ActionExecutionEntity;
            exection.mExecutor = execData.GetUnit(mExcutorUnit);
            return exection;
        }
    }
}
