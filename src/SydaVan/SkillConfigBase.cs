namespace SydaVan
{
    public abstract class SkillConfigBase
    {
        protected virtual string InfoLabel { get; set; }

        protected virtual bool IsFixedTargetSelect => false;

        /// <summary>
        /// Relative to the releasing unit: SelfTeam is its own side.
        /// </summary>
        public GroupType AffectUnitGroupType = GroupType.EnemyTeam;
    }
}
