/*
 * Bundles an action with its ExecData for Entity.Create, and gives execution entities typed access
 * to both.
 */
namespace SydaVan
{
    public class ExecutionIncomingData
    {
        public object mIncomingData;
        public ExecData mExecData;
    }

    public class ActionExecutionEntity : ExecutionEntity
    {
        public ExecutionIncomingData mData => InitData as ExecutionIncomingData;
        public ExecData mExecData => mData.mExecData;
        /// <summary>
        /// Ends as soon as it runs, so actions mapped to this type finish at once; subclasses
        /// override it to do real work.
        /// </summary>
        protected override void Executing() => EndExecute();

        public virtual void InputAttack() { }
        public virtual void InputSkill(SkillDataObject skillData) { }
    }
}
