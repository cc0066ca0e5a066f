using System;
using UnityEngine;

namespace SydaVan
{
    /// <summary>
    /// A skill a unit has. It counts its cool-down down and creates the execution that releases it.
    /// </summary>
    public class SkillAbilityEntity : AbilityEntity
    {
        public SkillDataObject mSkillData => mInitData as SkillDataObject;

        public int mLevel { get; set; } = 1;

        /// <summary>
        /// Seconds left before the skill can be released again; 0 or less means ready.
        /// </summary>
        public float mCooldownTime { get; set; }

        public override void Update(float dt)
        {
            base.Update(dt);
            if (mCooldownTime > 0)
            {
                mCooldownTime -= dt;
            }
        }

        /// <summary>
        /// Starts the cool-down and creates the execution named by the [Skill] attribute of the
        /// skill's config, as a child of the owner. The caller starts it with BeginExecute.
        /// </summary>
        public SkillExecution CreateSkillExecution(UnitEntity targetUnit, Vector3 targetPoint)
        {
            var attr = (SkillAttribute)Attribute.GetCustomAttribute(mSkillData.SkillTemplateConfig.GetType(), typeof(SkillAttribute));
            var execution = (SkillExecution)Entity.CreateWithParent(attr.ExcutionType, mOwnerUnit, this);
            execution.mExecutor = mOwnerUnit;
            execution.mInputTarget = targetUnit;
            execution.mInputPoint = targetPoint;
            mCooldownTime = mSkillData.ColdTime;
            return execution;
        }
    }
}
