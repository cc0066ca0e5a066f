/*
 * Chooses a point: a fixed custom position, a unit's position or the input point, with an optional
 * offset along a direction.
 */
using UnityEngine;

namespace SydaVan
{
    /// <summary>
    /// 坐标查找：自定义坐标、单位坐标或输入坐标，可再按方向偏移
    /// </summary>
    public class PositionFinder : ExcutionReason
    {
        public PositionFinderType mPositionFinderType;
        public Vector3 mCustomPosition;
        public UnitFinder mUnitFinder;
        public OffsetPositionFinder mOffsetPositionFinder;

        public PositionFinder() : this(default) { }
        /// <summary>
        /// Both nested finders are created with the same reason as this finder.
        /// </summary>
        public PositionFinder(ActionExcutionReason reason) : base(reason)
        {
            mUnitFinder = new UnitFinder(reason);
            mOffsetPositionFinder = new OffsetPositionFinder(reason);
        }
    }
}
