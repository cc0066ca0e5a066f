namespace SydaVan
{
    /// <summary>
    /// Extra behaviour a buff brings, made from a BuffExpandAbilityConfigBase (mInitData). It is a
    /// child of the unit, so mOwnerUnit works; mBuffAbility is the buff that created it.
    /// </summary>
    public abstract class BuffExpandAbilityEntity : AbilityEntity, IEventListener
    {
        public BuffAbilityEntity mBuffAbility { get; set; }

        protected virtual void ExecEventHandler(string eventType, TriggerDataBase triggerData)
        {
        }

        void IEventListener.OnEvent(string eventType, TriggerDataBase triggerData)
        {
            ExecEventHandler(eventType, triggerData);
        }
    }
}
