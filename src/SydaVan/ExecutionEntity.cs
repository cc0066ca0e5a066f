/*
 * Runs one action that finishes asynchronously, as its own entity. A caller awaits BeginExecute,
 * which defers the subclass's Executing to this entity's next timer update. The action ends when
 * EndExecute destroys the executor. Destruction completes the awaited task with false, so both a
 * normal end and an outside Destroy resume the caller. mIsInited gates the deferred start and lets
 * EndExecute take effect only once.
 */
using System;
using ET;
using UnityEngine;

namespace SydaVan
{
    /// <summary>
    /// 执行器，用于执行动作，判断是否当前动作是否完成，ETTaskCompletionSource回调函数用于处理动作是否完成情况
    /// </summary>
    public class ExecutionEntity : Entity
    {
        public UnitEntity mExecutor;

        protected ETTaskCompletionSource<bool> mCompletionTask;

        /// <summary>
        /// 当前动作是否结束了
        /// </summary>
        protected bool mIsEnded = true;  
        
        /// <summary>
        /// 是否已开始执行，未开始时不会执行动作
        /// </summary>
        private bool mIsInited = false;

        /// <summary>
        /// 动作执行结束，销毁当前执行器
        /// </summary>
        public override void OnDestroy()
        {
            if (IsDisposed)
            {
                Debug.LogWarning("重复销毁执行器");
                return;
            }
            
            mIsEnded = true;

            if(this.mCompletionTask != null)
            {
                // Resumes the BeginExecute awaiter with false if the task is still held here.
                mCompletionTask.SetResult(false);
            }
            this.mCompletionTask = null;

            base.OnDestroy();
        }
        
        /// <summary>
        /// 开始执行动作
        /// </summary>
        public virtual async ETTask<bool> BeginExecute()
        {
            // 设置为true，BeginExecute方法才会真正执行动作
            mIsInited = true;
            
            mCompletionTask = new ETTaskCompletionSource<bool>();

            // A zero-delay one-shot timer, so Executing runs on the next Update, not inside this
            // call. If EndExecute runs first, the flag check skips Executing.
            this.StartSchedulerOnce(() =>
            {
                if (!mIsInited)
                {
                    return;
                }
                
                // Marks the action as running; EndExecute and OnDestroy set this back to true.
                mIsEnded = false;

                Executing();
            }, 0);

            return await mCompletionTask.Task;
        }

        /// <summary>
        /// 执行动作，相当于所有的执行器需要重载的方法（执行器必须包含的方法）
        /// </summary>
        protected virtual void Executing() { }
        
        /// <summary>
        /// 动作结束
        /// </summary>
        public void EndExecute()
        {
            // Ignored before BeginExecute or after a previous EndExecute, so this path destroys
            // the executor at most once.
            if (!mIsInited)
            {
                return;
            }
            
            mIsInited = false;

            mIsEnded = true;

            Destroy(this);
        }
    }
}
