namespace SydaVan
{
    /// <summary>
    /// Receives the events an EventComponent dispatches. eventType is an EventTriggerType name.
    /// </summary>
    public interface IEventListener
    {
        void OnEvent(string eventType, TriggerDataBase triggerData);
    }
}
