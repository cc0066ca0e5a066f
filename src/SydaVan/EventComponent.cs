using System.Collections.Generic;

namespace SydaVan
{
    /// <summary>
    /// Dispatches a unit's events, by EventTriggerType name, to the listeners added for them.
    /// </summary>
    public class EventComponent : Component
    {
        private readonly Dictionary<string, List<IEventListener>> mListeners = new Dictionary<string, List<IEventListener>>();

        public void AddListener(EventTriggerType type, IEventListener listener)
        {
            string key = type.ToString();
            if (!mListeners.TryGetValue(key, out List<IEventListener> list))
            {
                list = new List<IEventListener>();
                mListeners.Add(key, list);
            }
            list.Add(listener);
        }

        public void RemoveListener(EventTriggerType type, IEventListener listener)
        {
            if (mListeners.TryGetValue(type.ToString(), out List<IEventListener> list))
            {
                list.Remove(listener);
            }
        }

        public void TriggerEvent(string eventType, TriggerDataBase triggerData)
        {
            if (!mListeners.TryGetValue(eventType, out List<IEventListener> list))
            {
                return;
            }
            // A listener may add or remove listeners while it handles the event.
            foreach (IEventListener listener in list.ToArray())
            {
                listener.OnEvent(eventType, triggerData);
            }
        }
    }
}
