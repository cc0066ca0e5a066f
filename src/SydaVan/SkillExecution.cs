/*
 * Abstract base for skill executors. It reads the SkillAbilityEntity from its init data, keeps the
 * input target and point, and gives subclasses shared steps for executing a skill. The animation
 * helpers play the skill animation and wait out its wind-up and recovery, and all of them use one
 * cached speed. The builder helpers wrap a damage, skill release, move or event action in an
 * ExecData that carries the caster, target, ability and input point. Damage starts at once, and
 * the other helpers return the execution for the caller to begin.
 */
using System;
using ET;
using UnityEngine;

namespace SydaVan
{
    // 技能执行器基类
    public abstract class SkillExecution : ExecutionEntity
    {
        /// <summary>
        /// Target and point the skill was released at, copied into the ExecData that most helpers
        /// below build.
        /// </summary>
        public UnitEntity mInputTarget { get; set; }
        public Vector3 mInputPoint { get; set; }

        /// <summary>
        /// Cast with as, so this is null when the init data is not a SkillAbilityEntity, and every
        /// helper here dereferences it.
        /// </summary>
        public SkillAbilityEntity mSkillAbility
        {
            get { return InitData as SkillAbilityEntity; }
        }

        /// <summary>
        /// A negative value means not yet computed. The first read of mAnimationSpeed replaces it,
        /// and it then stays fixed for this executor.
        /// </summary>
        private float _animationSpeed = -1f;

        // 普通攻击时按攻击间隔缩放动画速度
        private float mAnimationSpeed
        {
            get
            {
                if (_animationSpeed < 0f)
                {
                    _animationSpeed = 1f;
                    // Only normal attacks are rescaled. An animation 1.2 long with an attack
                    // interval of 0.6 gives speed 2, so one swing fits one interval, and other
                    // skills play at speed 1.
                    if (mSkillAbility.mSkillData.IsNormalAttack)
                    {
                        float totalTime = mExecutor.mUnitViewComponent.GetAnimTotalTime(mSkillAbility.mSkillData.mAnimationType);
                        _animationSpeed = totalTime / mExecutor.mAttributeComponent.mAttackInterval;
                    }
                }
                return _animationSpeed;
            }
        }

        public override void Awake(object initData = null)
        {
            base.Awake(initData);
            // The skill name is read through mSkillAbility, after base.Awake has been given the
            // init data.
            Log.Debug("创建技能执行器:" + mSkillAbility.mSkillData.Name);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            Log.Debug("销毁技能执行器:" + mSkillAbility.mSkillData.Name);
        }

        protected void PlaySkillAnimation()
        {
            // Uses the same speed as the two wait helpers, so their waits line up with the clip
            // actually played.
            mExecutor.GetComponent<UnitViewComponent>().PlayAnimation(mSkillAbility.mSkillData.mAnimationType, mAnimationSpeed);
        }

        // 等待技能前摇
        protected async ETTask WaitSkillBefore()
        {
            // Time to the animation key point divided by the speed: a key point at 0.5 played at
            // speed 2 waits 0.25.
            await WaitAsync(mExecutor.mUnitViewComponent.GetAnimKeyPointTime(mSkillAbility.mSkillData.mAnimationType) / mAnimationSpeed);
        }

        // 等待技能后摇
        protected async ETTask WaitSkillAfter()
        {
            // Time left after the key point, scaled the same way as WaitSkillBefore.
            await WaitAsync(mExecutor.mUnitViewComponent.GetAnimKeyPointLeftTime(mSkillAbility.mSkillData.mAnimationType) / mAnimationSpeed);
        }

        protected void FinishedAction()
        {
            // Resolves the pending completion with true and then drops it, so repeated calls
            // resolve it only once.
            if (mCompletionTask != null)
            {
                mCompletionTask.SetResult(true);
            }
            mCompletionTask = null;
        }

        protected void ExecActionUnitDamage(UnitEntity targetUnit, DamageType damageType, NumberValue damageValue, bool isCanCrit)
        {
            // Starts without awaiting. The nested initializer sets mSpecifyUnit on the action's
            // existing mTargetUnit, and the ExecData names targetUnit as the attacked unit.
            var damageAction = new ActionUnitDamage(ActionExcutionReason.SkillRelease)
            {
                mDamageType = damageType,
                CanCrit = isCanCrit,
                mDamageValue = damageValue,
                mTargetUnit = { mSpecifyUnit = targetUnit }
            };
            ExecData execData = new ExecData
            {
                mSkillReleaseUnit = mExecutor,
                mSkillAttackedUnit = targetUnit,
                mSkillAbilityEntity = mSkillAbility,
                mInputPoint = mInputPoint
            };
            damageAction.CreateExecution(execData).BeginExecute().Coroutine();
        }

        protected ActionExecutionEntity CreateActionExecutionReleaseSkill(SkillDataObject skillData, UnitEntity targetUnit)
        {
            // Returns an unstarted execution in which this executor releases skillData at
            // targetUnit, with the position finder set to Input. The ExecData still names
            // mInputTarget as the attacked unit.
            ActionReleaseSkill releaseAction = new ActionReleaseSkill(ActionExcutionReason.SkillRelease);
            releaseAction.mSkillData = skillData;
            releaseAction.mExcutorUnit.mSpecifyUnit = mExecutor;
            releaseAction.mTargetUnit.mSpecifyUnit = targetUnit;
            releaseAction.mPositionFinder.mPositionFinderType = PositionFinderType.Input;
            ExecData execData = new ExecData
            {
                mSkillReleaseUnit = mExecutor,
                mSkillAttackedUnit = mInputTarget,
                mSkillAbilityEntity = mSkillAbility,
                mInputPoint = mInputPoint
            };
            return releaseAction.CreateExecution(execData);
        }

        protected ExecutionEntity CreateEventExecution(EventData eventData, UnitEntity executor, UnitEntity targetUnit, Vector3 targetPosition)
        {
            // An empty list logs a warning and returns null, so callers must accept a null
            // execution.
            if (eventData.ActionList.Count == 0)
            {
                Debug.LogWarning("执行行为：未设置动作");
                return null;
            }
            // A single action runs directly. Two or more are wrapped in an EventExecution parented
            // to executor, which receives the whole event data.
            if (eventData.ActionList.Count == 1)
            {
                ExecData execData = new ExecData
                {
                    mSkillReleaseUnit = executor,
                    mSkillAttackedUnit = targetUnit,
                    mInputPoint = targetPosition,
                    mSkillAbilityEntity = mSkillAbility
                };
                return eventData.ActionList[0].CreateExecution(execData);
            }
            ExecutionIncomingData incomingData = new ExecutionIncomingData
            {
                mIncomingData = eventData,
                mExecData = new ExecData
                {
                    mSkillReleaseUnit = executor,
                    mSkillAttackedUnit = targetUnit,
                    mInputPoint = targetPosition,
                    mSkillAbilityEntity = mSkillAbility
                }
            };
            return Entity.CreateWithParent<EventExecution>(executor, incomingData);
        }

        // 突进：沿当前朝向移动指定距离
        protected ActionExecutionEntity CreateActionExecutionTuJin(float len, float moveSpeed)
        {
            // Normalizing makes len the exact distance, so a facing direction d with len 3 gives
            // mPosition + 3d.
            Vector3 targetPos = mExecutor.mPosition + MathHelper.GetDirectionByRotation(mExecutor.mUnitViewComponent.GetRotation()).normalized * len;
            Action_MoveToPosition moveAction = new Action_MoveToPosition(ActionExcutionReason.SkillRelease);
            moveAction.mIsCustomSpeed = true;
            moveAction.mCustomMoveSpeed = moveSpeed;
            moveAction.mTargetPosition.mCustomPosition = targetPos;
            moveAction.mTargetPosition.mPositionFinderType = PositionFinderType.Custom;
            moveAction.mExcutorUnit.mSpecifyUnit = mExecutor;
            ExecData execData = new ExecData
            {
                mSkillReleaseUnit = mExecutor,
                mSkillAttackedUnit = mInputTarget,
                mSkillAbilityEntity = mSkillAbility,
                mInputPoint = mInputPoint
            };
            return moveAction.CreateExecution(execData);
        }

        protected void ShowDamageRange(Vector3 position, float rotation, DamageRangeConfig damageRangeConfig)
        {
            // A None range type shows nothing.
            if (damageRangeConfig.mDamageRangeType == DamageRangeType.None)
            {
                return;
            }
            ShowBattleInfo.ShowDamageRange(position, rotation, damageRangeConfig, 0.1f);
        }

        public virtual void InputAttack()
        {
        }

        public virtual void InputSkill(SkillDataObject skillData)
        {
        }
    }
}
