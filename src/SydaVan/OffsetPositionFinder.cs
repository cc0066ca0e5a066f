/*
 * Shifts a position by mOffsetLength along a direction chosen by its own DirectionFinder.
 */
namespace SydaVan
{
    /// <summary>
    /// 坐标偏移：沿指定方向偏移一段距离，默认关闭
    /// </summary>
    public class OffsetPositionFinder : ToggleClass
    {
        public DirectionFinder mOffsetDirectionFinder;
        public float mOffsetLength;

        public OffsetPositionFinder() : this(default) { }
        /// <summary>
        /// The nested direction finder gets the same reason as this offset.
        /// </summary>
        public OffsetPositionFinder(ActionExcutionReason reason)
        {
            mOffsetDirectionFinder = new DirectionFinder(reason);
        }
    }
}
