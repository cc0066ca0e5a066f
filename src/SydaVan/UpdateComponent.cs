namespace SydaVan
{
    /// <summary>
    /// Drives its entity's Update, and so the entity's timers, once per frame.
    /// </summary>
    public class UpdateComponent : Component
    {
        public override void Update(float dt)
        {
            Entity.Update(dt);
        }
    }
}
