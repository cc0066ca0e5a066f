/*
 * Exercises the enemy AI inside a bare battle: which foe it targets, when its attack may fire,
 * skill priority, behaviour actions, a rush skill and a dying bomb skill. Battle resets the engine
 * and puts BattleContext and GameManager on a root object, and Unit then builds each unit through
 * TestUnits.Make, which already steps one frame. Time moves only through Steps and
 * GameRun.StepUntil, in 1/60 s frames, so each frame limit below is a time bound. The tests read
 * results from unit state (Hp, target, current behaviour execution), and most end by checking that
 * EngineLoop recorded no exceptions.
 */
using SydaVan;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static TestUnits;

public class AITests
{
    static void Battle()
    {
        // Fresh with no folder uses the game's own src/Resources, which the skill paths below are
        // loaded from.
        TestEnv.Fresh();
        var root = new GameObject("Battle");
        root.AddComponent<BattleContext>();
        root.AddComponent<GameManager>();
    }

    /// <summary>A unit built as GameUnitView builds one (radius 0.5, one attack a second, no crits);
    /// with AI, it has the Enemy_Attack normal attack (range 1.2, 10 damage).</summary>
    static UnitEntity Unit(GroupType group, float x, bool ai = false, UnitAIDataConfig aiData = null, params string[] skills)
    {
        var data = ScriptableObject.CreateInstance<UnitDataObject>();
        data.IsHideHp = true;
        data.AttackSpeed = 100;
        data.CritProbability = 0;
        data.IsAIEnable = ai;
        data.AIData = aiData;
        // A unit without AI gets no normal attack, so in these tests only the AI unit deals
        // damage.
        data.DefaultNormalAttack = ai ? Resources.Load<SkillDataObject>("Data/Skill/Enemy_Attack") : null;
        foreach (string skill in skills)
        {
            data.SkillList.Add(Resources.Load<SkillDataObject>(skill));
        }
        return TestUnits.Make(data, group, x);
    }

    static int Hp(UnitEntity unit)
    {
        return unit.mAttributeComponent[AttributeType.Hp];
    }

    [Fact]
    public void TutorialBanditsWalkUpToThePlayerAndHitIt()
    {
        GameRun.Login();
        GameRun.Find<LoginDialog>().ButtonClick();
        // The 10-frame limit covers the scene load, which SceneManager.LoadScene applies only at
        // the next frame.
        Assert.True(GameRun.StepUntil(() => SceneManager.GetActiveScene().name == Constant.TUTORIAL_SCENE_NAME && BattleContext.Instance?.mPlayerUnit != null, 10));
        UnitEntity player = BattleContext.Instance.mPlayerUnit;
        int full = Hp(player);

        // 1200 frames give the tutorial bandits 20 s to walk up and land a hit.
        Assert.True(GameRun.StepUntil(() => Hp(player) < full, 1200));
        // The bandit that hit is the one whose current execution is a skill release; its AI target
        // and border distance within the 1.2 attack range are then checked.
        UnitEntity bandit = BattleContext.Instance.mEnemyTeamList.Find(e => e.mBehaviorComponent.mCurBehaviorExecution is ActionExecution_ReleaseSkill);
        Assert.Same(player, bandit.mAIComponent.mTargetUnit);
        Assert.InRange(GameFunction.DistancePointToUnitBorder(bandit.mPosition, player), 0, 1.2f);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TargetIsTheNearestLivingOpposingUnitChosenAgainWhenItDies()
    {
        Battle();
        UnitEntity far = Unit(GroupType.SelfTeam, 4);
        UnitEntity near = Unit(GroupType.SelfTeam, -3);
        Unit(GroupType.EnemyTeam, 1);
        UnitEntity ai = Unit(GroupType.EnemyTeam, 0, true);
        // The enemy at 1 is on the AI's own side and is skipped; of the foes, the one at -3 is 3
        // away and the one at 4 is 4 away, so near wins, already after the frame Make steps.
        Assert.Same(near, ai.mAIComponent.mTargetUnit);

        near.mAttributeComponent[AttributeType.Hp] = 0;
        Steps(0.1f);
        Assert.Same(far, ai.mAIComponent.mTargetUnit);
    }

    [Fact]
    public void AttacksWhenInRangeReadyUnlockedAndTheBattleRuns()
    {
        Battle();
        UnitEntity ai = Unit(GroupType.EnemyTeam, 0, true);
        UnitEntity target = Unit(GroupType.SelfTeam, 3);
        Steps(1.5f);
        // At x 3 the target's border is 2.5 away, beyond the 1.2 range, so 1.5 s pass without a
        // hit.
        Assert.Equal(100, Hp(target));

        target.mPosition = new Vector3(1, 0, 0);
        Assert.True(GameRun.StepUntil(() => Hp(target) < 100, 10));
        // At x 1 the border is 0.5 away; one hit of 10 takes Hp from 100 to 90, and at one attack
        // a second no second hit falls in the next 0.5 s.
        Assert.Equal(90, Hp(target));
        Steps(0.5f);
        Assert.Equal(90, Hp(target));

        // While the behaviour lock is held, a full second passes without a hit; once it is
        // removed, the next hit comes within 10 frames.
        ai.mBehaviorComponent.AddBehaviorLock();
        Steps(1);
        Assert.Equal(90, Hp(target));
        ai.mBehaviorComponent.RemoveBehaviorLock();
        Assert.True(GameRun.StepUntil(() => Hp(target) == 80, 10));

        // With the battle over, 1.5 s pass without a hit.
        BattleContext.Instance.mGameStatus = BattleStatus.GameOver;
        Steps(1.5f);
        Assert.Equal(80, Hp(target));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void AReadySkillGoesBeforeTheNormalAttackUnlessSkillsAreForbidden()
    {
        Battle();
        UnitEntity ai = Unit(GroupType.EnemyTeam, 0, true, null, "Data/Skill/Boss_Skill");
        // A nonzero SkillForbid count leaves only the normal attack, so the first hit takes 10.
        ai.mBuffStatusCounts[StatusType.SkillForbid] = 1;
        UnitEntity target = Unit(GroupType.SelfTeam, 1);
        Assert.True(GameRun.StepUntil(() => Hp(target) < 100, 10));
        Assert.Equal(90, Hp(target));

        ai.mBuffStatusCounts[StatusType.SkillForbid] = 0;
        Assert.True(GameRun.StepUntil(() => Hp(target) < 90, 30));
        // The drop of 15, from 90 to 75, rather than 10 shows that the Boss_Skill hit first once
        // skills were allowed again.
        Assert.Equal(75, Hp(target));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void BehaviourActionsRunInTurnWhenMovingIsAllowedAndKeepDistanceEndsAfterItsTime()
    {
        Battle();
        var keep = new Action_KeepDistance(ActionExcutionReason.Behavior) { mDistance = 0.3f, mContinueTime = 0.5f };
        // Begun with no foe to keep from, it ends quietly.
        UnitEntity lone = Unit(GroupType.EnemyTeam, -9, true, new UnitAIDataConfig());
        // At this point no unit of the other side exists, so the keep-distance execution has no
        // foe to keep from.
        ActionExecutionEntity alone = keep.CreateExecution(new ExecData { mBehaviorExcutorUnit = lone });
        string log = TestEnv.Logged(() =>
        {
            alone.BeginExecute().Coroutine();
            Steps(0.1f);
        });
        Assert.True(alone.IsDisposed);
        Assert.DoesNotContain("Error", log);
        // The lone unit is destroyed so that it cannot play any part in the rest of the test.
        Entity.Destroy(lone);
        UnitEntity ai = Unit(GroupType.EnemyTeam, 0, true, new UnitAIDataConfig { mActionList = { keep } });
        ai.mBuffStatusCounts[StatusType.MoveForbid] = 1;
        Unit(GroupType.SelfTeam, 6);
        // With MoveForbid set, no behaviour starts even though a foe stands at 6.
        Assert.Null(ai.mBehaviorComponent.mCurBehaviorExecution);

        ai.mBuffStatusCounts[StatusType.MoveForbid] = 0;
        EngineLoop.Step(Frame);
        ExecutionEntity first = ai.mBehaviorComponent.mCurBehaviorExecution;
        Assert.IsType<ActionExecution_KeepDistance>(first);

        // 0.7 s is past the 0.5 s continue time, so the first execution must have ended and a new
        // keep-distance execution taken its place.
        Steps(0.7f);
        Assert.True(first.IsDisposed);
        Assert.IsType<ActionExecution_KeepDistance>(ai.mBehaviorComponent.mCurBehaviorExecution);
        // The upper bound 4.7 is 6 less the two 0.5 radii and the 0.3 kept distance; the lower
        // bound 1 shows the unit moved toward the target.
        Assert.InRange(ai.mPosition.x, 1, 4.7f);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ActionListSkillRushesAtTheTargetHitsItAfterTheDelayAndItsGotoSkipsTheRest()
    {
        Battle();
        UnitEntity target = Unit(GroupType.SelfTeam, 0);
        UnitEntity ai = Unit(GroupType.EnemyTeam, 4, true, null, "Data/Skill/Boss_Rush");
        // This is true only while the current behaviour is an undisposed release of Boss_Rush.
        System.Func<bool> rushing = () => ai.mBehaviorComponent.mCurBehaviorExecution is ActionExecution_ReleaseSkill r
            && !r.IsDisposed && r.mActionData.mSkillData.Id == "Boss_Rush";
        Assert.True(GameRun.StepUntil(rushing, 5));
        Steps(0.5f);
        Assert.Equal(1, ai.mPosition.x, 1); // rushed its most, 3
        Assert.Equal(100, Hp(target));
        Assert.True(GameRun.StepUntil(() => Hp(target) < 100, 30));
        // 12 damage is 1.2 times the 10 of the attack, landing only after the rush and its delay.
        Assert.Equal(88, Hp(target)); // 1.2 x attack
        Assert.True(GameRun.StepUntil(() => !rushing(), 10)); // not after the 3 s rest
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void DeadSkillBlastsWhenTheBombCountsDownThenRemovesItsImmuneUnit()
    {
        Battle();
        UnitEntity target = Unit(GroupType.SelfTeam, 0);
        UnitEntity ai = Unit(GroupType.EnemyTeam, 1.5f, true, null, "Data/Skill/Archer_DeadSkill");
        // The AI unit turns immune first, then the bomb shows up.
        Assert.True(GameRun.StepUntil(() => ai.mIsImmuneDamage, 5));
        Assert.True(GameRun.StepUntil(() => GameRun.Find<EffectBomb>() != null, 5));
        EffectBomb bomb = GameRun.Find<EffectBomb>();
        // The blast falls between 3.8 s and 4.1 s after the bomb is found: before it Hp is
        // untouched and the effect is hidden, after it both change.
        Steps(3.8f);
        Assert.Equal(100, Hp(target));
        Assert.False(bomb.mBombEffect.activeSelf);
        Steps(0.3f);
        Assert.True(bomb.mBombEffect.activeSelf);
        Assert.Equal(70, Hp(target)); // 3 x attack
        Assert.Contains(ai, BattleContext.Instance.mEnemyTeamList);
        // The unit is still in the enemy list just after the blast, and only a second later is it
        // dead, out of the list and its view object inactive.
        Steps(1);
        Assert.True(ai.mIsDead);
        Assert.DoesNotContain(ai, BattleContext.Instance.mEnemyTeamList);
        Assert.False(ai.mUnitViewComponent.mGameObject.activeSelf);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
