/*
 * Configuration of the pathfinding move action: where to go, an optional fixed speed, whether to
 * turn the unit and whether it is damage-immune while moving.
 */
namespace SydaVan
{
    [Action("向坐标移动(寻路)", 12, typeof(ActionExecution_MoveToPositionNav))]
    public class Action_MoveToPositionNav : ActionBase
    {
        public PositionFinder mTargetPosition;
        public bool mIsCustomSpeed;
        /// <summary>
        /// Read only when mIsCustomSpeed is set. Otherwise the unit's MoveSpeed attribute is used.
        /// </summary>
        public float mCustomMoveSpeed = 1;
        public bool mUpdateRotation;
        public bool mIsImmuneDamage;

        public Action_MoveToPositionNav() : base() { }
        public Action_MoveToPositionNav(ActionExcutionReason reason) : base(reason)
        {
            mTargetPosition = new PositionFinder(reason);
        }
    }
}
