/*
 * Turns player input into SydaVan action executions on the battle's player unit. It keeps one
 * execution each for movement, skills and blinking; IsExecuting treats a null or disposed
 * execution as finished, so that slot can be replaced. Every command does nothing for a missing or
 * dead unit. Attacks, skills and blinks stop movement first, and skills and blinks end any running
 * skill execution, so a unit never moves while it casts.
 */
using ET;
using SydaVan;
using UnityEngine;

/// <summary>
/// 玩家操作：通过SydaVan的动作执行器移动、攻击、闪现和释放技能
/// </summary>
public class PlayerController : CustomBehaviour
{
    /// <summary> 闪现距离 </summary>
    public float mBlinkDistance = 3f;
    /// <summary> 闪现速度 </summary>
    public float mBlinkSpeed = 20f;
    /// <summary> 攻击时自动寻找敌人的范围 </summary>
    public float mAttackSearchRange = 2f;

    private Action_MoveByDirection mMoveAction;
    private ActionExecution_MoveByDirection mMoveExecution;
    private ActionExecutionEntity mSkillExecution;
    private ActionExecutionEntity mBlinkExecution;

    protected UnitEntity mPlayerUnit => BattleContext.Instance.mPlayerUnit;

    protected virtual void SwitchWeapon()
    {
    }

    public void MoveDirection(Vector3 direction)
    {
        var unit = mPlayerUnit;
        if (unit == null || unit.mIsDead)
        {
            return;
        }
        // A running move is steered in place rather than replaced, so steady joystick input does
        // not start a new execution every frame.
        if (IsExecuting(mMoveExecution))
        {
            // Both the action and the running execution get the new direction, so they agree.
            mMoveAction.mDirection = direction;
            mMoveExecution.UpdateDirection(direction);
            return;
        }
        mMoveAction = new Action_MoveByDirection(ActionExcutionReason.Behavior) { mDirection = direction };
        mMoveAction.mExcutorUnit.mSpecifyUnit = unit;
        mMoveExecution = (ActionExecution_MoveByDirection)mMoveAction.CreateExecution(new ExecData { mBehaviorExcutorUnit = unit });
        mMoveExecution.BeginExecute().Coroutine();
    }

    public void StopMove()
    {
        if (IsExecuting(mMoveExecution))
        {
            mMoveExecution.EndExecute();
        }
        // Cleared even if already finished, so the next MoveDirection starts a fresh execution.
        mMoveExecution = null;
    }

    /// <summary>
    /// 普通攻击；攻击中再次输入用于连招
    /// </summary>
    public void Attack()
    {
        var unit = mPlayerUnit;
        if (unit == null || unit.mIsDead || unit.mNormalAttackSKill == null)
        {
            return;
        }
        // Input goes to whatever skill execution is running, not only a normal attack.
        if (IsExecuting(mSkillExecution))
        {
            mSkillExecution.InputAttack();
            return;
        }
        // 普攻必须有目标
        UnitEntity target = FindTarget();
        if (target == null)
        {
            return;
        }
        // Movement stops only when an attack actually starts.
        StopMove();
        Release(unit.mNormalAttackSKill, target);
    }

    public void ReleaseSKill(string skillId)
    {
        var unit = mPlayerUnit;
        if (unit == null || unit.mIsDead || !unit.mIsEnableReleaseSkill)
        {
            return;
        }
        var skill = unit.GetSkillAbility(skillId);
        // A skill still cooling down is ignored, before any running skill is interrupted.
        if (skill == null || skill.mCooldownTime > 0)
        {
            return;
        }
        if (IsExecuting(mSkillExecution))
        {
            mSkillExecution.EndExecute();
        }
        StopMove();
        // The target may be null, in which case Release aims straight ahead.
        Release(skill, FindTarget());
        // The cooldown starts after the release, from the skill's ColdTime.
        skill.mCooldownTime = skill.mSkillData.ColdTime;
    }

    /// <summary>
    /// 向dir方向快速移动一段距离，途中免疫伤害
    /// </summary>
    public void ExecBlink(Vector2 dir)
    {
        var unit = mPlayerUnit;
        // A blink that is still running blocks a new one.
        if (unit == null || unit.mIsDead || IsExecuting(mBlinkExecution))
        {
            return;
        }
        StopMove();
        if (IsExecuting(mSkillExecution))
        {
            mSkillExecution.EndExecute();
        }
        Vector3 direction = dir;
        var action = new Action_MoveToPosition(ActionExcutionReason.Behavior)
        {
            mIsCustomSpeed = true,
            mCustomMoveSpeed = mBlinkSpeed,
            mUpdateRotation = true,
            mIsImmuneDamage = true
        };
        action.mTargetPosition.mPositionFinderType = PositionFinderType.Custom;
        // The target lies mBlinkDistance along the normalized direction: dir (3,4) with distance 3
        // gives offset (1.8, 2.4); a zero dir normalizes to zero and leaves the target at the
        // unit.
        action.mTargetPosition.mCustomPosition = unit.mPosition + direction.normalized * mBlinkDistance;
        action.mExcutorUnit.mSpecifyUnit = unit;
        mBlinkExecution = action.CreateExecution(new ExecData { mBehaviorExcutorUnit = unit });
        mBlinkExecution.BeginExecute().Coroutine();
    }

    private UnitEntity FindTarget()
    {
        // Nearest enemy within mAttackSearchRange, or null when none is in range.
        return BattleContext.Instance.FindNearUnit(mPlayerUnit, GroupType.EnemyTeam, mAttackSearchRange);
    }

    /// <summary>
    /// 对目标（没有则向正前方）释放技能
    /// </summary>
    private void Release(SkillAbilityEntity skill, UnitEntity target)
    {
        var unit = mPlayerUnit;
        Vector3 point = target != null
            ? target.mPosition
            : unit.mPosition + MathHelper.GetDirectionByRotation(unit.mUnitViewComponent.GetRotation());
        mSkillExecution = GameFunction.ReleaseSkill(unit, skill, target, point);
    }

    private static bool IsExecuting(ExecutionEntity execution)
    {
        return execution != null && !execution.IsDisposed;
    }
}
