/*
 * Creates an event execution as a child of the executor and keeps it in a list while it runs. It
 * is removed from the list once BeginExecute completes. The callback receives the execution before
 * it begins.
 */
using ET;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SydaVan
{
    public class EventManager : Entity
    {
        private List<EventExecution> mExecutingEventLists = new List<EventExecution>();
        public async ETTask ExecEvent(Entity executor, EventData eventData, Action<EventExecution> callback)
        {
            EventExecution execution = CreateWithParent<EventExecution>(executor, eventData);
            this.mExecutingEventLists.Add(execution);

            callback?.Invoke(execution);

            await execution.BeginExecute();
            this.mExecutingEventLists.Remove(execution);
        }
    }
}
