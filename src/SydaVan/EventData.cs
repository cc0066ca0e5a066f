/*
 * Describes one configured event: whether it runs as a trigger on an interval or on an event, and
 * the ordered list of actions it runs. ActionTypeSelect builds a list of action type names by
 * reflection from types marked with ActionAttribute. AddAction creates the selected type, appends
 * it to ActionList and resets the selection. The two trigger data classes carry the reason and
 * exec data, plus, for damage, the attacker, the victim, the amount and a crit flag.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Linq;
using System.Reflection;

namespace SydaVan
{
    public class TriggerDataBase
    {
        public ActionExcutionReason mReason;
        public ExecData mExecData;
    }
    public class TriggerDataReceiveDamage : TriggerDataBase
    {
        public UnitEntity mAttackUnit;
        public UnitEntity mAttackedUnit;
        public int mDamage;
        public bool mIsCrit;
    }

    public class EventData : ExcutionReason
    {
        [HideInInspector]
        public bool IsEventTrigger;
        public EventExecType EventExecType;
        public EventTriggerType EventTriggerType;
        public float ExecInterval = 1f;
        public List<ActionBase> ActionList = new List<ActionBase>();
        #region 选择动作变量
        /// <summary>
        /// This placeholder text also means "nothing selected". AddAction compares against the same
        /// literal and writes it back after adding, so all three copies must stay identical.
        /// </summary>
        public string ActionTypeName = "(添加动作)";

        public IEnumerable<string> ActionTypeSelect()
        {
            // Only the assembly that defines ActionBase is scanned, so action classes in other
            // assemblies never appear. Names are ordered by the attribute's Order.
            return (from x in typeof(ActionBase).Assembly.GetTypes()
                    where !x.IsAbstract
                    where typeof(ActionBase).IsAssignableFrom(x)
                    where x.GetCustomAttribute<ActionAttribute>() is not null
                    orderby x.GetCustomAttribute<ActionAttribute>().Order
                    select x.GetCustomAttribute<ActionAttribute>().Type).ToList();
        }
        #endregion

        private bool IsShow_ExecInterval
            => IsEventTrigger && EventExecType == EventExecType.Interval;

        private bool IsShow_EventTriggerType
            => IsEventTrigger && EventExecType == EventExecType.Event;

        public EventData()
        {

        }
        public EventData(ActionExcutionReason reason)
            : base(reason)
        {

        }

        private void AddAction()
        {
            if (ActionTypeName != "(添加动作)")
            {
                // The type is matched on the attribute's Type string, and the first match wins if
                // two classes share a name. Activator needs a constructor that accepts the
                // inherited mReason. First throws if no class matches.
                ActionBase actionBase = Activator.CreateInstance(
                    (from x in typeof(ActionBase).Assembly.GetTypes()
                     where !x.IsAbstract
                     where typeof(ActionBase).IsAssignableFrom(x)
                     where x.GetCustomAttribute<ActionAttribute>() is not null
                     where x.GetCustomAttribute<ActionAttribute>().Type == ActionTypeName
                     select x).First()
                    , mReason) as ActionBase;
                ActionList.Add(actionBase);
                ActionTypeName = "(添加动作)";
            }
        }
    }
}
