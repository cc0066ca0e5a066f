/*
 * Holds delay settings: a fixed DelayTime or, with IsRandomTime, a DelayTimeMin to DelayTimeMax
 * range, mapped to the plain ActionExecutionEntity.
 */
namespace SydaVan
{
    [Action("延迟时间", 2, typeof(ActionExecutionEntity))]
    public class ActionDelayTime : ActionBase
    {
        /// <summary>
        /// 动作延迟
        /// </summary>
        public bool IsRandomTime;
        public float DelayTime;
        public float DelayTimeMin;
        public float DelayTimeMax;
        /// <summary>
        /// Formats DelayTime into the label, e.g. 1.5 shows as [1.5] inside the text.
        /// </summary>
        public override string Label => string.Format("延迟时间：[{0}]秒", DelayTime);
        public ActionDelayTime() : base() { }
        public ActionDelayTime(ActionExcutionReason reason) : base(reason) { }
    }
}
