/*
 * Drives combat rules without loading a scene. Each test builds a fresh battle root with
 * BattleContext, GameManager and a DamageLog, then creates units from in-memory data objects. It
 * then either runs single actions through their execution coroutine or advances the engine loop,
 * and asserts on HP, attributes, buffs, positions and target selection. Unit fixes HP at 100 and
 * the crit multiplier at 50, so every expected number below can be worked out by hand. Battle
 * comes first in each test because it resets the shared environment through TestEnv.Fresh.
 */
using System.Collections.Generic;
using SydaVan;
using SydaVan.Core;
using UnityEngine;
using Xunit;
using static TestUnits;

/// <summary>Records the damage numbers the battle shows.</summary>
public class DamageLog : ShowBattleInfo
{
    /// <summary>
    /// One entry per damage number shown, in order: the amount as text with "!" appended for a
    /// crit. DamageFollowsItsFormula compares the whole list.
    /// </summary>
    public readonly List<string> Shown = new List<string>();

    /// <summary>
    /// Replaces the on-screen number with a log entry; group and position are ignored.
    /// </summary>
    protected override void _showDamage(GroupType groupType, Vector3 position, int damage, bool crit)
    {
        Shown.Add(damage + (crit ? "!" : ""));
    }
}

public class CombatRuleTests
{
    /// <summary>A battle scene: BattleContext, GameManager (enemy difficulty) and a damage log.</summary>
    static DamageLog Battle()
    {
        // Clears units and singletons left by earlier tests before the new battle objects are
        // added.
        TestEnv.Fresh();
        var root = new GameObject("Battle");
        root.AddComponent<BattleContext>();
        root.AddComponent<GameManager>();
        return root.AddComponent<DamageLog>();
    }

    /// <summary>A unit as the game builds one: GameUnitView over a model with AnimationConfig (radius 0.5).</summary>
    static UnitEntity Unit(GroupType group, float x, float y, int attack = 10, int crit = 0, params BuffDataObject[] buffs)
    {
        // HP 100 and a 50 crit multiplier are the same for every unit, so a 25 damage crit shows
        // as 37 and any HP left can be predicted.
        var data = ScriptableObject.CreateInstance<UnitDataObject>();
        data.IsHideHp = true;
        data.HP = 100;
        data.Attack = attack;
        data.CritProbability = crit;
        data.CritMultiplier = 50;
        // Buffs listed in the data are in force as soon as the unit exists, which
        // BuffModifiersAndStatusLastUntilTheBuffExpires checks before stepping any time.
        data.BuffList.AddRange(buffs);
        return TestUnits.Make(data, group, x, y);
    }

    /// <summary>
    /// Tests pass time -1 for buffs they expect to last through the test. MaxHeapCount is 2 for
    /// every buff made here, the cap that the heaping test relies on.
    /// </summary>
    static BuffDataObject Buff(StatusType status = StatusType.None, float time = -1, bool heap = false, params AttributeModify[] modifies)
    {
        var buff = ScriptableObject.CreateInstance<BuffDataObject>();
        buff.StatusType = status;
        buff.DefaultContinueTime = time;
        buff.IsEnableHeap = heap;
        buff.MaxHeapCount = 2;
        buff.AttributeModifyList.AddRange(modifies);
        return buff;
    }

    static AttributeModify Attack(OperatorType op, int value)
    {
        return new AttributeModify { NumericType = AttributeType.AttackPower, OperatorType = op, Value = value };
    }

    /// <summary>
    /// Attaches skill "S" with one parameter and sets its level directly. The expected damages fit
    /// value + grow × (level − 1), for example 2 + 1 × 1 = 3, and 3 × attack 10 = 30.
    /// </summary>
    static SkillAbilityEntity Skill(UnitEntity unit, float value, float grow, int level)
    {
        var data = ScriptableObject.CreateInstance<SkillDataObject>();
        data.Id = "S";
        data.SkillParameterList.Add(new SkillParameter { Value = value, Grow = grow });
        SkillAbilityEntity skill = unit.AttachSkillAbility(data);
        skill.mLevel = level;
        return skill;
    }

    static NumberValue Formula(BuiltInFormulaType type)
    {
        return new NumberValue { NumberValueType = NumberValueType.BuiltInFormula, BuiltInFormulaType = type };
    }

    /// <summary>One ActionUnitDamage from attacker (the release unit) to target (the attacked unit).</summary>
    static void Hit(UnitEntity attacker, UnitEntity target, NumberValue value, bool canCrit = true, SkillAbilityEntity skill = null)
    {
        // Runs the action as an ability would: fill ExecData, start the execution coroutine, then
        // step one frame so the damage has landed before the caller asserts. AttackedUnit makes
        // target the one hurt, while attacker's attack and crit chance drive the amount.
        var action = new ActionUnitDamage(ActionExcutionReason.SkillRelease) { CanCrit = canCrit, mDamageValue = value };
        action.mTargetUnit.mSkillReleaseSelectUnitType = SkillReleaseSelectUnitType.AttackedUnit;
        var execData = new ExecData { mSkillReleaseUnit = attacker, mSkillAttackedUnit = target, mSkillAbilityEntity = skill };
        action.CreateExecution(execData).BeginExecute().Coroutine();
        EngineLoop.Step(Frame);
    }

    static void Near(Vector3 expected, Vector3 actual)
    {
        // Compares by distance with a 0.001 tolerance and prints the actual vector on failure.
        Assert.True((expected - actual).magnitude < 1e-3f, actual.ToString());
    }

    static int Hp(UnitEntity unit)
    {
        return unit.mAttributeComponent[AttributeType.Hp];
    }

    [Fact]
    public void PlayerSkillHitsTheEnemiesInItsCircleAndCoolsDown()
    {
        Battle();
        UnitEntity player = Unit(GroupType.SelfTeam, 0, 0);
        // near is 1.2 from the player, far is at 3, and friend is on the player's own team, so
        // only near is expected to lose HP.
        UnitEntity near = Unit(GroupType.EnemyTeam, 1.2f, 0);
        UnitEntity far = Unit(GroupType.EnemyTeam, 3, 0);
        UnitEntity friend = Unit(GroupType.SelfTeam, 0.5f, 0);
        var config = new SkillConfig_NormalSkill { AffectUnitGroupType = GroupType.EnemyTeam };
        config.mDamageRange.mDamageRangeType = DamageRangeType.Circle;
        config.mIsSelfCenterDamage = true;
        // Level 2, value 2 and grow 1 give 3, and × attack 10 = the 30 HP near loses.
        SkillAbilityEntity skill = Skill(player, 2, 1, 2);
        skill.mSkillData.SkillTemplateConfig = config;
        skill.mSkillData.ColdTime = 1;
        BattleContext.Instance.mPlayerUnit = player;
        var controller = new GameObject("Player").AddComponent<PlayerController>();

        controller.ReleaseSKill("S");
        // The release runs over several frames, so this waits up to 10 of them for the hit.
        Assert.True(GameRun.StepUntil(() => Hp(near) < 100, 10));
        Assert.Equal(70, Hp(near));
        Assert.Equal(100, Hp(far));
        Assert.Equal(100, Hp(friend));
        // Half a second after a release with ColdTime 1, about 0.5 s should be left; the 0.3–0.7
        // window allows for the frames already spent.
        Steps(0.5f);
        Assert.InRange(skill.mCooldownTime, 0.3f, 0.7f);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void DamageFollowsItsFormulaAndCritsOnlyWhenRolledAndAllowed()
    {
        DamageLog log = Battle();
        UnitEntity attacker = Unit(GroupType.SelfTeam, 0, 0, 10, 100);
        UnitEntity noCrit = Unit(GroupType.SelfTeam, 0, 1, 10, 0);
        UnitEntity target = Unit(GroupType.EnemyTeam, 1, 0);
        SkillAbilityEntity skill = Skill(attacker, 1.5f, 0.5f, 3);

        // A constant 7 ignores attack: 100 → 93.
        Hit(attacker, target, new NumberValue { ConstantNumber = 7 }, false);
        Assert.Equal(93, Hp(target));
        // S1 on its own takes only 1, far less than the 25 of S1XAttack below.
        Hit(attacker, target, Formula(BuiltInFormulaType.S1), false, skill);
        Assert.Equal(92, Hp(target));
        // 2.5 (1.5 + 0.5 × 2 at level 3) × attack 10 = 25, so 92 → 67.
        Hit(attacker, target, Formula(BuiltInFormulaType.S1XAttack), false, skill);
        Assert.Equal(67, Hp(target));
        // With canCrit set and CritProbability 100 the hit crits: 25 × 1.5 = 37.5, shown as 37, so
        // 67 → 30.
        Hit(attacker, target, Formula(BuiltInFormulaType.S1XAttack), true, skill);
        Assert.Equal(30, Hp(target));
        // noCrit has 0 crit probability, so even with canCrit set the hit stays at 25: 30 → 5.
        Hit(noCrit, target, Formula(BuiltInFormulaType.S1XAttack), true, skill);
        Assert.Equal(5, Hp(target));
        Assert.Equal(new[] { "7", "1", "25", "37!", "25" }, log.Shown);
    }

    [Fact]
    public void BuffEventDealsItsFormulaDamageEachInterval()
    {
        Battle();
        // The buff lasts 2.5 s, so interval ticks at 1 s and 2 s fire before it expires.
        BuffDataObject poison = Buff(time: 2.5f);
        poison.ParameterList.Add(new SkillParameter { Value = 0.5f });
        // B1XAttack here fits the buff's own parameter 0.5 × the unit's attack 20 = 10 per tick.
        var damage = new ActionUnitDamage(ActionExcutionReason.Buff) { mDamageValue = Formula(BuiltInFormulaType.B1XAttack) };
        poison.EventDataList.Add(new EventData(ActionExcutionReason.Buff)
        {
            IsEventTrigger = true, EventExecType = EventExecType.Interval, ExecInterval = 1, ActionList = { damage }
        });
        UnitEntity unit = Unit(GroupType.SelfTeam, 0, 0, 20, 0, poison);
        // 3.5 s outlasts the buff; two ticks of 10 leave 80.
        Steps(3.5f);
        Assert.Equal(80, Hp(unit));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ImmuneOrCancelledDamageLeavesHpAndHpStaysWithinZeroAndMax()
    {
        Battle();
        UnitEntity attacker = Unit(GroupType.SelfTeam, 0, 0);
        UnitEntity immune = Unit(GroupType.EnemyTeam, 1, 0, 10, 0, Buff(StatusType.ImmuneDamage));
        var jump = Buff();
        // With mIngoreDamage set, the test expects the back jump to take the place of the hit, so
        // no HP is lost.
        jump.BuffExpandAbilityList.Add(new BuffExpandConfigBackJump { mIngoreDamage = true, mLength = 1 });
        UnitEntity jumper = Unit(GroupType.EnemyTeam, 1, 0, 10, 0, jump);
        var seven = new NumberValue { ConstantNumber = 7 };

        Hit(attacker, immune, seven);
        Assert.Equal(100, Hp(immune));

        // The jump locks behaviour and forces the body until it lands. The jumper starts at x 1
        // and ends at x 2, mLength 1 further from the attacker at x 0.
        Hit(attacker, jumper, seven);
        Assert.Equal(100, Hp(jumper));
        Assert.True(jumper.mBehaviorComponent.mIsLocked);
        Assert.True(jumper.mIsForceBody);
        Assert.True(GameRun.StepUntil(() => !jumper.mBehaviorComponent.mIsLocked, 60));
        Assert.False(jumper.mIsForceBody);
        Assert.Equal(2, jumper.mPosition.x, 1);

        AttributeComponent attribute = attacker.mAttributeComponent;
        // HP 100 → 70 before the max is raised.
        attribute.AddHP(-30);
        var maxHp = attacker.AttachBuffAbility<BuffAbilityEntity>(Buff(StatusType.None, -1, false,
            new AttributeModify { NumericType = AttributeType.MaxHPBase, OperatorType = OperatorType.Add, Value = 50 }));
        // Raising MaxHPBase by 50 lifts current HP by the same 50 (70 → 120) instead of leaving it
        // at 70.
        maxHp.ActivateAbility();
        Assert.Equal(120, Hp(attacker));
        // Healing stops at the new max of 150, and damage stops at 0.
        attribute.AddHP(1000);
        Assert.Equal(150, Hp(attacker));
        attribute.AddHP(-1000);
        Assert.Equal(0, Hp(attacker));
        // Removing the buff drops max HP back to 100 but leaves HP at 0 and the unit dead.
        Entity.Destroy(maxHp);
        Assert.Equal(0, Hp(attacker));
        Assert.True(attacker.mIsDead);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void BuffModifiersAndStatusLastUntilTheBuffExpires()
    {
        Battle();
        // Add 5 and Percent 50 give 22, which fits (10 + 5) × 1.5 = 22.5 truncated; applying the
        // percent first would give 20.
        UnitEntity unit = Unit(GroupType.SelfTeam, 0, 0, 10, 0,
            Buff(StatusType.SkillForbid, 1, false, Attack(OperatorType.Add, 5), Attack(OperatorType.Percent, 50)));
        Assert.Equal(22, unit.mAttributeComponent[AttributeType.AttackPower]);
        Assert.False(unit.mIsEnableReleaseSkill);
        // At 0.9 s the 1 s buff is still listed. By 1.1 s it has gone, and both attack and skill
        // release are back.
        Steps(0.9f);
        Assert.Single(unit.mBuffList);
        Steps(0.2f);
        Assert.Equal(10, unit.mAttributeComponent[AttributeType.AttackPower]);
        Assert.True(unit.mIsEnableReleaseSkill);
        Assert.Empty(unit.mBuffList);
    }

    [Fact]
    public void HeapedBuffsStackUpToTheLimitAndOthersReplaceTheOldOne()
    {
        Battle();
        UnitEntity unit = Unit(GroupType.SelfTeam, 0, 0);
        BuffDataObject heaped = Buff(StatusType.None, -1, true, Attack(OperatorType.Add, 5));
        // The same heapable data is activated three times with MaxHeapCount 2. The first stack is
        // disposed when the third arrives, leaving two stacks and attack 10 + 5 + 5 = 20.
        var first = unit.AttachBuffAbility<BuffAbilityEntity>(heaped);
        first.ActivateAbility();
        for (int i = 0; i < 2; i++)
        {
            unit.AttachBuffAbility<BuffAbilityEntity>(heaped).ActivateAbility();
        }
        Assert.Equal(2, unit.mBuffList.Count);
        Assert.True(first.IsDisposed);
        Assert.Equal(20, unit.mAttributeComponent[AttributeType.AttackPower]);

        BuffDataObject single = Buff(StatusType.MoveForbid, 1, false, Attack(OperatorType.Add, 100));
        // A non-heap buff attached again 0.6 s later replaces the first, so attack is 120, not
        // 220, and its 1 s starts over. At 1.2 s the move ban still holds and three buffs are
        // listed (two heaped, one single); by 1.7 s the ban has ended.
        unit.AttachBuffAbility<BuffAbilityEntity>(single).ActivateAbility();
        Steps(0.6f);
        unit.AttachBuffAbility<BuffAbilityEntity>(single).ActivateAbility();
        Assert.Equal(120, unit.mAttributeComponent[AttributeType.AttackPower]);
        Steps(0.6f);
        Assert.False(unit.mIsEnableMove);
        Assert.Equal(3, unit.mBuffList.Count);
        Steps(0.5f);
        Assert.True(unit.mIsEnableMove);
        Assert.Equal(20, unit.mAttributeComponent[AttributeType.AttackPower]);
    }

    [Fact]
    public void FindersResolveUnitsPositionsAndDirections()
    {
        Battle();
        UnitEntity a = Unit(GroupType.SelfTeam, 0, 0);
        UnitEntity b = Unit(GroupType.EnemyTeam, 2, 0);
        // Directions are in degrees from +x, as the 10, 100 and 280 results below show; 90 turns b
        // toward +y.
        b.mUnitViewComponent.SetRotation(90);
        // Each ExecData slot holds a unit chosen so that every finder case below resolves to a
        // distinct, checkable answer.
        var data = new ExecData { mSkillReleaseUnit = a, mSkillAttackedUnit = b, mBehaviorExcutorUnit = b, mBuffBindUnit = a, mBuffTriggerUnit = b, mInputPoint = new Vector3(0, 3, 0) };

        // With no select type set, a SkillRelease finder yields the release unit a.
        Assert.Same(a, data.GetUnit(new UnitFinder(ActionExcutionReason.SkillRelease)));
        Assert.Same(b, data.GetUnit(new UnitFinder(ActionExcutionReason.SkillRelease) { mSkillReleaseSelectUnitType = SkillReleaseSelectUnitType.AttackedUnit }));
        Assert.Same(b, data.GetUnit(new UnitFinder(ActionExcutionReason.Behavior)));
        Assert.Same(b, data.GetUnit(new UnitFinder(ActionExcutionReason.Buff) { mBuffSelectUnitType = BuffSelectUnitType.TriggerUnit }));
        // mSpecifyUnit overrides whatever the reason would pick.
        Assert.Same(a, data.GetUnit(new UnitFinder(ActionExcutionReason.Behavior) { mSpecifyUnit = a }));

        var position = new PositionFinder(ActionExcutionReason.SkillRelease) { mPositionFinderType = PositionFinderType.UnitPosition };
        position.mUnitFinder.mSkillReleaseSelectUnitType = SkillReleaseSelectUnitType.AttackedUnit;
        // The unit's position is used as it is, including its z of −6.
        Near(new Vector3(2, 0, -6), data.GetPosition(a, position));
        position.mOffsetPositionFinder.Enable = true;
        // The 3-unit offset is added along +y in this case.
        position.mOffsetPositionFinder.mOffsetLength = 3;
        Near(new Vector3(2, 3, -6), data.GetPosition(a, position));
        position.mPositionFinderType = PositionFinderType.Input;
        // Switching to the input point (0, 3, 0) and turning the offset a further 90° moves it
        // from +y to −x, giving (−3, 3, 0).
        position.mOffsetPositionFinder.mOffsetDirectionFinder.mAngelOffset = 90;
        Near(new Vector3(-3, 3, 0), data.GetPosition(a, position));

        var direction = new DirectionFinder(ActionExcutionReason.SkillRelease) { mDirectionType = DirectionType.UnitDirection, mAngelOffset = 10 };
        // a faces 0°, so the 10° offset gives 10; b faces 90°, which gives 100.
        Assert.Equal(10, data.GetDirection(a, direction), 3);
        direction.mUnitFinder.mSkillReleaseSelectUnitType = SkillReleaseSelectUnitType.AttackedUnit;
        Assert.Equal(100, data.GetDirection(a, direction), 3);
        direction.mDirectionType = DirectionType.TwoDotDirection;
        direction.mPositionFinderStart = new PositionFinder { mPositionFinderType = PositionFinderType.Custom, mCustomPosition = new Vector3(1, 1, 0) };
        direction.mPositionFinderEnd = new PositionFinder { mPositionFinderType = PositionFinderType.Custom, mCustomPosition = new Vector3(1, 0, 0) };
        // Going from (1, 1) to (1, 0) points along −y, which is 270°; adding the 10° offset gives
        // 280.
        Assert.Equal(280, data.GetDirection(a, direction), 3);
    }

    [Fact]
    public void RangesSelectUnitsByBorderDistanceAngleAndGroup()
    {
        Battle();
        BattleContext context = BattleContext.Instance;
        // Units have radius 0.5, so ranges count to the unit's border. East at 2 sits exactly 1.5
        // away, south's border is 0.7 away, far is well outside, and the immune unit at 0.9 is
        // never returned.
        UnitEntity self = Unit(GroupType.SelfTeam, 0, 0);
        UnitEntity east = Unit(GroupType.EnemyTeam, 2, 0);
        UnitEntity south = Unit(GroupType.EnemyTeam, 0, -1.2f);
        UnitEntity far = Unit(GroupType.EnemyTeam, 5, 5);
        Unit(GroupType.EnemyTeam, 0.9f, 0, 10, 0, Buff(StatusType.ImmuneDamage));
        Vector3 center = new Vector3(0, 0, -6);
        var circle = new DamageRangeConfig { mDamageRangeType = DamageRangeType.Circle, mMaxRange = 1.5f };

        // The last two arguments are the affected group and the caster's group. EnemyTeam relative
        // to SelfTeam picks the enemies; relative to EnemyTeam it picks self.
        Assert.Equal(new[] { east, south }, context.GetTargetUnits(circle, null, center, 0, GroupType.EnemyTeam, GroupType.SelfTeam));
        Assert.Equal(new[] { self }, context.GetTargetUnits(circle, null, center, 0, GroupType.EnemyTeam, GroupType.EnemyTeam));
        // mMinRange 1 drops south, whose border is only 0.7 away. It also drops self, which sits
        // at the centre even though the group is All.
        circle.mMinRange = 1;
        Assert.Equal(new[] { east }, context.GetTargetUnits(circle, null, center, 0, GroupType.All, GroupType.SelfTeam));
        // A zero-radius circle at (5.2, 5) still finds far, because far's 0.5 radius covers that
        // point.
        Assert.Equal(new[] { far }, context.GetUnitsByCircleRange(new Vector3(5.2f, 5, 0), 0, 0, GroupType.All));

        var sector = new DamageRangeConfig { mDamageRangeType = DamageRangeType.Sector, mMaxRange = 1.5f, mAngel = 60 };
        // A 60° sector facing 350° spans 320°–20° and holds east at 0°. Facing 260° it spans
        // 230°–290° and holds south at 270°.
        Assert.Equal(new[] { east }, context.GetTargetUnits(sector, null, center, 350, GroupType.EnemyTeam, GroupType.SelfTeam));
        Assert.Equal(new[] { south }, context.GetTargetUnits(sector, null, center, 260, GroupType.EnemyTeam, GroupType.SelfTeam));

        var single = new DamageRangeConfig { mDamageRangeType = DamageRangeType.Single };
        // Single returns the given target only when that target is in the affected group.
        Assert.Equal(new[] { east }, context.GetTargetUnits(single, east, center, 0, GroupType.EnemyTeam, GroupType.SelfTeam));
        Assert.Empty(context.GetTargetUnits(single, east, center, 0, GroupType.SelfTeam, GroupType.SelfTeam));

        // south is returned even though the immune unit at 0.9 is closer.
        Assert.Same(south, context.FindNearUnit(self, GroupType.EnemyTeam));
        Assert.Null(context.FindNearUnit(self, GroupType.EnemyTeam, 0.5f));
        Assert.Same(self, context.FindNearUnit(east, GroupType.EnemyTeam, 1.5f));
        // Searching east's own group with range 0 returns east itself.
        Assert.Same(east, context.FindNearUnit(east, GroupType.SelfTeam, 0));
    }

    [Fact]
    public void EntityTimersRemovedOrDestroyedInTheSamePassDoNotFireAndADestroyedEntityIsNotListed()
    {
        Battle();
        var entity = Entity.Create<EventManager>();
        Assert.Contains(entity, Entity.Master.Entities[typeof(EventManager)]);
        int fired = 0;
        long removed = 0;
        // The first lambda reads removed only when it fires, after the next line has stored the
        // id, so it cancels the second timer in the same pass. The third destroys the entity, so
        // the fourth never runs and fired stays 0.
        entity.StartSchedulerOnce(() => entity.RemoveScheduler(removed), 0.1f);
        removed = entity.StartSchedulerOnce(() => fired++, 0.1f);
        entity.StartSchedulerOnce(() => Entity.Destroy(entity), 0.1f);
        entity.StartSchedulerOnce(() => fired++, 0.1f);
        // A single 0.2 s update makes all four 0.1 s timers due in the same pass.
        entity.Update(0.2f);
        Assert.Equal(0, fired);
        Assert.True(entity.IsDisposed);
        Assert.DoesNotContain(entity, Entity.Master.Entities[typeof(EventManager)]);
    }

    [Fact]
    public void BehaviourLockHoldsUntilUnlockedOrItsTimeIsUp()
    {
        Battle();
        UnitEntity unit = Unit(GroupType.SelfTeam, 0, 0);
        BehaviorComponent behavior = unit.mBehaviorComponent;
        var data = new ExecData { mBehaviorExcutorUnit = unit };
        // Each call starts one ActionLockBehavior with a 0.5 s auto-unlock time, then steps a
        // frame so it takes effect.
        System.Action<LockBehaviorType, bool> run = (type, auto) =>
        {
            new ActionLockBehavior(ActionExcutionReason.Behavior) { mLockBehaviorType = type, mIsAutoUnlock = auto, mAutoUnlockTime = 0.5f }
                .CreateExecution(data).BeginExecute().Coroutine();
            EngineLoop.Step(Frame);
        };

        // A lock without auto-unlock still holds after 1 s.
        run(LockBehaviorType.Lock, false);
        Steps(1);
        Assert.True(behavior.mIsLocked);
        run(LockBehaviorType.Lock, true);
        Steps(0.3f);
        // This Unlock leaves the unit locked. It is free only once the second lock's 0.5 s
        // auto-unlock has passed, checked 0.6 s after that lock.
        run(LockBehaviorType.Unlock, false);
        Assert.True(behavior.mIsLocked);
        Steps(0.3f);
        Assert.False(behavior.mIsLocked);
    }
}
