/*
 * Data for moving along a fixed direction; ActionExecution_MoveByDirection normalizes mDirection,
 * so its length does not matter.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ET;

namespace SydaVan
{
    [Action("向指定方向移动", 10, typeof(ActionExecution_MoveByDirection))]
    public class Action_MoveByDirection : ActionBase
    {
        public Vector3 mDirection;

        public Action_MoveByDirection() : base() { }
        public Action_MoveByDirection(ActionExcutionReason reason) : base(reason) { }
    }
}
