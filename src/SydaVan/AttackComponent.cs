namespace SydaVan
{
    /// <summary>
    /// Keeps the normal-attack cool-down, which lasts one attack interval.
    /// </summary>
    public class AttackComponent : Component
    {
        public float mCoolTime;

        public void ResetCoolTime()
        {
            mCoolTime = ((UnitEntity)Entity).mAttributeComponent.mAttackInterval;
        }

        public override void Update(float dt)
        {
            if (mCoolTime > 0)
            {
                mCoolTime -= dt;
            }
        }
    }
}
