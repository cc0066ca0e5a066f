/*
 * Base for moving actions: hooks FixedUpdate into the battle's fixed-update event when execution
 * begins and unhooks it only in OnDestroy, which is why subclasses check mIsEnded before acting on
 * a tick.
 */
using System;
using UnityEngine;
using ET;

namespace SydaVan
{
    /// <summary>
    /// 涉及位移的动作基类
    /// </summary>
    public abstract class ActionMotionExecutionEntity : ActionExecutionEntity
    {
        public override async ETTask<bool> BeginExecute()
        {
            BattleContext.Instance.OnFixedUpdate += FixedUpdate;
            return await base.BeginExecute();
        }

        public virtual void OnMoveForceStop()
        {
            EndExecute();
        }

        protected virtual void FixedUpdate(float dt) { }

        public override void OnDestroy()
        {
            BattleContext.Instance.OnFixedUpdate -= FixedUpdate;
            base.OnDestroy();
        }
    }
}
