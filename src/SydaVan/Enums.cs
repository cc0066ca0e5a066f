using System;

namespace SydaVan
{
    /// <summary>
    /// Used as bit flags: (a &amp; b) != 0 tests whether two groups overlap.
    /// </summary>
    [Flags]
    public enum GroupType
    {
        None = 0,
        SelfTeam = 1,
        EnemyTeam = 2,
        All = 3,
    }

    /// <summary>
    /// Each final value is directly followed by its base value (final + 1), which AttributeComponent
    /// relies on. Values are written to the *Base keys and read from the final ones.
    /// </summary>
    public enum AttributeType
    {
        Hp = 0,
        HpBase = 1,
        MaxHP = 2,
        MaxHPBase = 3,
        AttackPower = 4,
        AttackPowerBase = 5,
        AttackSpeed = 6,
        AttackSpeedBase = 7,
        MoveSpeed = 8,
        MoveSpeedBase = 9,
        CritProbability = 10,
        CritProbabilityBase = 11,
        CritMultiplier = 12,
        CritMultiplierBase = 13,
    }

    /// <summary>
    /// How a buff's AttributeModify changes an attribute: Add adds Value, Percent adds Value percent.
    /// </summary>
    public enum OperatorType
    {
        Add,
        Percent,
    }

    public enum StatusType
    {
        None,
        MoveForbid,
        SkillForbid,
        BlinkForbid,
        FroceBody,
        LockAnimation,
        ImmuneDamage,
    }

    public enum BattleStatus
    {
        None,
        Running,
        Pasue,
        GameOver,
    }

    /// <summary>
    /// The names are the Animator state names.
    /// </summary>
    public enum AnimationType
    {
        Move,
        Attack,
        DefaultAttack,
        Dead,
    }

    public enum ViewPointType
    {
        None,
        BulletLaunch,
        WeaponBind,
    }

    /// <summary>
    /// Cast to int it is the world Z of an unattached effect (units sit at -6, the player at -7).
    /// </summary>
    public enum LayerOrder
    {
        Bottom = 0,
        Foot = -5,
    }

    public enum EffectDirectionType
    {
        CreatorDirection,
        TargetDirection,
        FromCreatorToTarget,
    }

    public enum DirectionType
    {
        InputDirection,
        UnitDirection,
        TwoDotDirection,
    }

    public enum PositionFinderType
    {
        Custom,
        UnitPosition,
        Input,
    }

    public enum DamageRangeType
    {
        None,
        Single,
        Circle,
        Sector,
    }

    public enum DamageType
    {
        Physical,
    }

    public enum NumberValueType
    {
        ConstantNumber,
        BuiltInFormula,
    }

    public enum BuiltInFormulaType
    {
        S1,
        S1XAttack,
        B1XAttack,
    }

    public enum ActionExcutionReason
    {
        SkillRelease,
        Behavior,
        Buff,
    }

    /// <summary>
    /// ReleaseUnit must stay 0: an unspecified finder resolves to the releasing unit.
    /// </summary>
    public enum SkillReleaseSelectUnitType
    {
        ReleaseUnit = 0,
        AttackedUnit = 1,
    }

    public enum BehaviorSelectUnitType
    {
        ExcutorUnit,
        InputUnit,
    }

    public enum BuffSelectUnitType
    {
        BindUnit,
        TriggerUnit,
    }

    /// <summary>
    /// Cast from ActionAttribute.Order; other orders fall through to the default branch.
    /// </summary>
    public enum ActionType
    {
        Tag = 0,
        GotoTag = 1,
        DelayTime = 2,
    }

    public enum EventExecType
    {
        Interval,
        Event,
    }

    /// <summary>
    /// Names are round-tripped through ToString and Enum.Parse.
    /// </summary>
    public enum EventTriggerType
    {
        PreReceiveDamage,
    }

    public enum LockBehaviorType
    {
        Unlock,
        Lock,
    }

    public enum WeaponType
    {
        None,
        DaDao,
        TaiDao,
    }
}
