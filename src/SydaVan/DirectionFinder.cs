/*
 * Sets how a direction is picked: from the input, from a unit found by mUnitFinder, or between two
 * positions, then turned by an angle offset.
 */
namespace SydaVan
{
    /// <summary>
    /// 方向查找。两点方向的起止坐标只在TwoDotDirection时使用，由配置给出，
    /// 不在构造时创建（PositionFinder的偏移里也有DirectionFinder）
    /// </summary>
    public class DirectionFinder : ExcutionReason
    {
        public DirectionType mDirectionType;
        public UnitFinder mUnitFinder;
        public PositionFinder mPositionFinderStart;
        public PositionFinder mPositionFinderEnd;
        public float mAngelOffset;

        /// <summary>
        /// The parameterless constructor passes the default reason, SkillRelease.
        /// </summary>
        public DirectionFinder() : this(default) { }
        public DirectionFinder(ActionExcutionReason reason) : base(reason)
        {
            mUnitFinder = new UnitFinder(reason);
        }
    }
}
