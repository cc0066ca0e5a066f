/*
 * Runs an event's actions one after another as an async chain. Executing copies the configured
 * actions into a working queue and a backup. ExecNextAction then takes the head, awaits it,
 * removes it and starts itself again until the queue is empty or the execution has ended. Tag
 * actions are only markers. GotoTag rebuilds the queue from the backup, starting after the
 * matching tag, which makes loops possible. A static counter rises in Executing and falls in
 * OnDestroy.
 */
using ET;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SydaVan
{
    public class EventExecution : ExecutionEntity
    {
        public static int CurExecEventCount = 0;
        private List<ActionBase> mActionList;
        /// <summary>
        /// Snapshot of the full original order. GotoTag searches this copy, so a jump can reach
        /// actions that were already removed from mActionList.
        /// </summary>
        private List<ActionBase> mActionListBak;
        private ActionExecutionEntity mCurActionExecution;
        private ExecutionIncomingData mExecutionIncomingData => InitData as ExecutionIncomingData;
        private EventData mEventData => mExecutionIncomingData.mIncomingData as EventData;
        private ExecData mExecData => mExecutionIncomingData.mExecData;
        public override void OnDestroy()
        {
            if (null != mActionList)
            {
                mActionList.Clear();
            }
            if (null != mCurActionExecution)
            {
                mCurActionExecution.EndExecute();
            }
            mCurActionExecution = null;

            CurExecEventCount--;
            base.OnDestroy();
        }
        protected override void Executing()
        {
            // Working on copies means removals and jumps never change the EventData's configured
            // list.
            mActionList = new List<ActionBase>(mEventData.ActionList);
            mActionListBak = new List<ActionBase>(mActionList);

            CurExecEventCount++;
            ExecNextAction().Coroutine();
        }
        private async ETTask ExecNextAction()
        {
            try
            {
                // Checking mIsEnded lets an execution that was ended from outside stop the chain
                // at its next step.
                if (null == mActionList || mActionList.Count == 0 || mIsEnded)
                {
                    EndExecute();
                    return;
                }

                ActionBase actionBase = mActionList[0];
                await ExecAction(actionBase);

                // The head is removed only if it is still the action just run. A successful goto
                // puts itself at the front of the rebuilt list, so this step drops the goto.
                // Example: [A, Tag t, B, Goto t] becomes [B], then [Goto, B], then [B].
                if (null != mActionList && mActionList.Count > 0 && mActionList[0] == actionBase)
                {
                    mActionList.RemoveAt(0);
                }
                mCurActionExecution = null;

                // Each step starts the next one as a new coroutine that is not awaited, rather
                // than using a loop.
                ExecNextAction().Coroutine();
            }
            catch (Exception ex)
            {
                // Any exception ends the whole event; the chain does not skip to the next action.
                Log.Error(ex);
                EndExecute();
            }
        }
        private async ETTask ExecAction(ActionBase action)
        {
            switch (action.ActionType)
            {
                case ActionType.GotoTag:
                    {
                        ActionGotoTag goTo = action as ActionGotoTag;
                        if (!GotoTag(goTo.Tag))
                        {
                            Log.Warning("跳转标签失败:" + goTo.Tag);
                        }
                        else
                        {
                            // The goto is put back at the front so that the removal in
                            // ExecNextAction takes it, and not the first action after the tag.
                            this.mActionList.Insert(0, goTo);
                        }
                        break;
                    }
                case ActionType.DelayTime:
                    ActionDelayTime delayTimeAction = action as ActionDelayTime;

                    float delayTime = delayTimeAction.DelayTime;
                    if (delayTimeAction.IsRandomTime)
                    {
                        delayTime = RandomHelper.RandomRange(delayTimeAction.DelayTimeMin, delayTimeAction.DelayTimeMax);
                    }
                    await WaitAsync(delayTime);
                    break;
                case ActionType.Tag:
                    break;
                default:
                    // Other action types get their own execution object. When mWaitEnd is false,
                    // the execution is started without awaiting and the field is cleared at once.
                    // That means the next action starts immediately, and OnDestroy will not end
                    // that execution.
                    mCurActionExecution = action.CreateExecution(mExecData);
                    if (action.mWaitEnd)
                    {
                        await this.mCurActionExecution.BeginExecute();
                    }
                    else
                    {
                        mCurActionExecution.BeginExecute().Coroutine();
                    }
                    mCurActionExecution = null;
                    break;
            }

        }

        private bool GotoTag(string tagId)
        {
            // The backup is searched, so a tag is found whether it lies before or after the
            // current position. With duplicate tags, the first one wins.
            ActionBase action = GetActionBaseByTag(mActionListBak, tagId);
            if (action != null)
            {
                UpdateEventList(action.UniqueId);
                return true;
            }
            return false;
        }
        private ActionBase GetActionBaseByTag(List<ActionBase> list, string tagId)
        {
            for (int i = 0; i < list.Count; i++)
            {
                ActionBase action = list[i];
                if (action.ActionType == ActionType.Tag)
                {
                    ActionTag tagAction = (ActionTag)action;
                    if (tagAction.Tag == tagId)
                    {
                        return tagAction;
                    }
                }
            }
            return null;
        }
        private ActionBase GetNewEventList(List<ActionBase> newEventList, List<ActionBase> queryEventlist, long uniqueId)
        {
            for (int i = 0; i < queryEventlist.Count; i++)
            {
                ActionBase action = queryEventlist[i];
                if (action.UniqueId == uniqueId)
                {
                    // Only the actions after the match are kept, so the tag itself is not run
                    // again. Example: a match at index 1 of 4 gives GetRange(2, 2).
                    List<ActionBase> actions = queryEventlist.GetRange(i + 1, queryEventlist.Count - (i + 1));
                    newEventList.AddRange(actions);
                    return action;
                }
            }
            return null;
        }
        private void UpdateEventList(long startUniqueId)
        {
            List<ActionBase> newActionList = new List<ActionBase>();
            // The return value is ignored. If no action had this id, mActionList would become
            // empty and the event would end on its next step.
            GetNewEventList(newActionList, mActionListBak, startUniqueId);
            this.mActionList = newActionList;
        }
    }
}
