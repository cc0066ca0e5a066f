namespace SydaVan
{
    public class AIComponent : Component
    {
        /// <summary>
        /// The unit the AI is after; null when it has no target.
        /// </summary>
        public UnitEntity mTargetUnit;
    }
}
