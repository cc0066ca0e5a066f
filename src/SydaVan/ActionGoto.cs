/*
 * Tag and jump-to-tag actions carry only a Tag string and run through the plain
 * ActionExecutionEntity; ActionGotoTag repeats the attribute because it is not inherited.
 */
namespace SydaVan
{
    [Action("添加标签", 0, typeof(ActionExecutionEntity))]
    public class ActionTag : ActionBase
    {
        public string Tag;

        public ActionTag() : base() { }
        public ActionTag(ActionExcutionReason reason) : base(reason) { }
    }

    [Action("跳转标签", 1, typeof(ActionExecutionEntity))]
    public class ActionGotoTag : ActionTag
    {
        public ActionGotoTag() { }
        public ActionGotoTag(ActionExcutionReason reason) : base(reason) { }
    }
}
