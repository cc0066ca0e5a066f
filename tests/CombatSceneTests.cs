/*
 * Plays real game flows end to end. Each test enters a scene through GameRun, drives it with the
 * joystick or HUD buttons, and steps frames until an outcome appears or a frame budget runs out.
 * Down and Up send pointer events straight to the JoystickController, with a drag of 0 acting as a
 * tap. Steps in this class counts frames rather than seconds. Checks use StepUntil with a budget
 * so exact timing can vary.
 */
using System.Linq;
using System.Threading;
using SydaVan;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class CombatSceneTests
{
    static BattleContext Enter(System.Action enter)
    {
        return GameRun.Enter(enter);
    }

    /// <summary>
    /// The stage index picks the battle: 1 holds the archer and 2 the boss.
    /// </summary>
    static BattleContext Task(int stage = 0)
    {
        return Enter(() => GameFunction.EnterTaskScene("Task_1", stage));
    }

    static UnitEntity Only(BattleContext battle, string unitId)
    {
        // Single fails the test unless exactly one enemy has that id.
        return battle.mEnemyTeamList.Single(e => e.mUnitDataObject.Id == unitId);
    }

    static void KillAllBut(BattleContext battle, UnitEntity kept)
    {
        // ToList copies the list first, since killed enemies may leave mEnemyTeamList while it is
        // being walked. The two frames afterwards let the deaths play out.
        foreach (UnitEntity enemy in battle.mEnemyTeamList.Where(e => e != kept).ToList())
        {
            enemy.mAttributeComponent.AddHP(-10000);
        }
        Steps(2);
    }

    /// <summary>The GameOverDialog once it has started.</summary>
    static GameOverDialog GameOver(int frames = 10)
    {
        // Fails if the dialog has not appeared within frames; one more frame lets it set up its
        // result roots before they are read.
        Assert.True(GameRun.StepUntil(() => GameRun.Find<GameOverDialog>() != null, frames));
        Steps(1);
        return GameRun.Find<GameOverDialog>();
    }

    static void Steps(int frames)
    {
        // The condition is never true, so the full frame count is always stepped.
        GameRun.StepUntil(() => false, frames);
    }

    /// <summary>Presses the joystick and drags it dx pixels to the right (its radius is 100).</summary>
    static JoystickController Down(float dx)
    {
        // Presses at (500, 500) and drags dx to the right; with radius 100, dx 100 is a full push.
        var joystick = GameRun.Find<JoystickController>();
        ((IPointerDownHandler)joystick).OnPointerDown(new PointerEventData { position = new Vector2(500, 500) });
        if (dx != 0)
        {
            ((IDragHandler)joystick).OnDrag(new PointerEventData { position = new Vector2(500 + dx, 500) });
        }
        return joystick;
    }

    /// <summary>
    /// Releases the joystick, then steps frames so the move, tap or flick can finish.
    /// </summary>
    static void Up(JoystickController joystick, int frames = 30)
    {
        ((IPointerUpHandler)joystick).OnPointerUp(new PointerEventData());
        Steps(frames);
    }

    [Fact]
    public void LoginEntersTheTutorialWhereADragMovesThePlayerAndALongHoldsReleaseStopsIt()
    {
        UnitEntity player = Enter(() => GameRun.Find<LoginDialog>().ButtonClick()).mPlayerUnit;
        var joystick = Down(100);
        Steps(30);
        Assert.True(player.mPosition.x > 1.5f);
        // The real-time sleep makes this a long hold, so releasing it must not trigger a flick,
        // and the player then stays put for 30 frames.
        Thread.Sleep(320); // the hold is timed on the real clock
        Up(joystick, 2);
        float x = player.mPosition.x;
        Steps(30);
        Assert.Equal(x, player.mPosition.x);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TestSceneDragMovesThePlayer()
    {
        TestEnv.Fresh();
        new GameObject("Battle").AddComponent<BattleContext>();
        new GameObject("Player").AddComponent<SelfPlayerController>();
        // A frame with SelfPlayerController but no player unit must run without throwing.
        Steps(1); // no player unit yet
        Assert.Empty(EngineLoop.Exceptions);
        GameRun.Start("TestScene");
        Steps(2);
        Down(100);
        Steps(30);
        Assert.True(BattleContext.Instance.mPlayerUnit.mPosition.x > 1.5f);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void HomeSceneRunsTheHudWithTheHomeMenu()
    {
        Enter(GameFunction.EnterHomeScene);
        Steps(70);
        var ui = GameRun.Find<GameUiController>();
        Assert.True(ui.mHomeMenuRoot.activeSelf && ui.mSkillMenuRoot.activeSelf && !ui.mBattleMenuRoot.activeSelf);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TapAttacksANearEnemyWhoseHpDropsWithADamageNumber()
    {
        var battle = Task();
        UnitEntity player = battle.mPlayerUnit;
        UnitEntity enemy = battle.mEnemyTeamList[0];
        int maxHp = enemy.mAttributeComponent[AttributeType.MaxHP];
        // Moves the player to 1.2 left of the enemy, close enough for a tap to attack.
        player.mPosition = new Vector3(enemy.mPosition.x - 1.2f, enemy.mPosition.y, player.mPosition.z);
        Up(Down(0), 0);
        Assert.True(GameRun.StepUntil(() => enemy.mAttributeComponent[AttributeType.Hp] < maxHp, 60));
        string damage = (maxHp - enemy.mAttributeComponent[AttributeType.Hp]).ToString();
        // The HP lost must appear among the damage texts.
        Assert.Contains(damage, GameRun.Find<ShowDamage>().mDamageRoot.GetComponentsInChildren<Text>().Select(t => t.text));
    }

    [Fact]
    public void SkillReleaseStartsItsCoolDownAndIsRefusedUntilReady()
    {
        var battle = Task();
        var ui = GameRun.Find<GameUiController>();
        SkillAbilityEntity skill = battle.mPlayerUnit.GetSkillAbility(UserModel.Instance.GetCurSkillID(0));
        ui.ButtonClick("skill1");
        Steps(30);
        float cd = skill.mCooldownTime;
        // After 30 frames the cooldown has started but is well short of ColdTime, and the lock
        // overlay is filled.
        Assert.InRange(cd, 0.1f, skill.mSkillData.ColdTime - 0.1f);
        Assert.True(ui.mSkillLockeds[0].fillAmount > 0);

        // A second click while cooling is refused: the cooldown keeps falling instead of starting
        // over.
        ui.ButtonClick("skill1");
        Steps(1);
        Assert.True(skill.mCooldownTime < cd);

        // Once the lock overlay is empty the skill is ready, and a click starts the cooldown
        // again, above cd.
        Assert.True(GameRun.StepUntil(() => ui.mSkillLockeds[0].fillAmount <= 0, 400));
        ui.ButtonClick("skill1");
        Steps(1);
        Assert.True(skill.mCooldownTime > cd);
    }

    [Fact]
    public void FlickBlinksForPowerAndIsRefusedWithNoPowerLeft()
    {
        UnitEntity player = Task().mPlayerUnit;
        var ctrl = GameRun.Find<SelfPlayerController>();
        // Each left flick moves the player 3 units and costs 50 power. At power 0 the third flick
        // is refused and x stays at −6.
        Up(Down(-100));
        Assert.Equal(-3f, player.mPosition.x, 1);
        Assert.Equal(50, ctrl.Power);
        Up(Down(-100));
        Assert.Equal(-6f, player.mPosition.x, 1);
        Assert.Equal(0, ctrl.Power);
        Up(Down(-100));
        Assert.Equal(-6f, player.mPosition.x, 1);
    }

    [Fact]
    public void EnemiesMoveAndHurtThePlayer()
    {
        var battle = Task();
        UnitEntity player = battle.mPlayerUnit;
        Vector3 start = battle.mEnemyTeamList[0].mPosition;
        Assert.True(GameRun.StepUntil(() => player.mAttributeComponent[AttributeType.Hp] < player.mAttributeComponent[AttributeType.MaxHP], 1800));
        Assert.NotEqual(start, battle.mEnemyTeamList[0].mPosition);
    }

    [Fact]
    public void AllEnemiesDeadOpensTheWinDialogAfterTheirDeathEffects()
    {
        var battle = Task();
        foreach (UnitEntity enemy in battle.mEnemyTeamList.ToList())
        {
            enemy.mAttributeComponent.AddHP(-10000);
        }
        Assert.True(GameOver().mWinTaskRoot.activeSelf);
        Assert.Equal(2, BattleContext.Instance.GetComponentsInChildren<EffectNormal>().Length);
    }

    [Fact]
    public void PlayerDeadOpensTheLoseDialog()
    {
        Task().mPlayerUnit.mAttributeComponent.AddHP(-10000);
        Assert.True(GameOver().mLoseTaskRoot.activeSelf);
        Assert.Equal(0, GameRun.Find<GameUiController>().mRoleHp.fillAmount);
    }

    [Fact]
    public void AdventureSetsTheDifficultyAndItsCountDownEndsInALoss()
    {
        var battle = Enter(() => GameFunction.EnterAdventure("Adventure_1", 2));
        // Difficulty 2 gives the first enemy 180 max HP.
        Assert.Equal(180, battle.mEnemyTeamList[0].mAttributeComponent[AttributeType.MaxHP]);
        int left = GameManager.Instance.mCountDownTime;
        // 61 frames take one second off the countdown.
        Steps(61);
        Assert.Equal(left - 1, GameManager.Instance.mCountDownTime);
        // Setting the countdown to 1 lets it run out within GameOver's 70-frame wait.
        GameManager.Instance.mCountDownTime = 1;
        Assert.True(GameOver(70).mLoseAdventureRoot.activeSelf);
    }

    [Fact]
    public void ArcherOfBattleScene2KeepsItsDistanceAndItsArrowsFlyToThePlayer()
    {
        var battle = Task(1);
        UnitEntity player = battle.mPlayerUnit;
        UnitEntity archer = Only(battle, "Enemy_Archer");
        KillAllBut(battle, archer);
        int full = player.mAttributeComponent[AttributeType.Hp];
        // When an arrow first exists the player's HP is still full. HP drops only when it lands,
        // after which the arrow is gone.
        Assert.True(GameRun.StepUntil(() => battle.transform.Find("Arrow(Clone)") != null, 120));
        Assert.Equal(full, player.mAttributeComponent[AttributeType.Hp]);
        Assert.True(GameRun.StepUntil(() => player.mAttributeComponent[AttributeType.Hp] < full, 60));
        Assert.Null(battle.transform.Find("Arrow(Clone)"));
        Assert.True((archer.mPosition - player.mPosition).magnitude > 2);
        int attack = archer.mAttributeComponent[AttributeType.AttackPower];
        // The loss is either a plain hit or a crit at 1.5 × attack, using integer division.
        Assert.Contains(full - player.mAttributeComponent[AttributeType.Hp], new[] { attack, attack * 3 / 2 });
    }

    [Fact]
    public void BossOfBattleScene3ReleasesItsSkillsJumpsBackWhenHitAndFallsWithTheBandits()
    {
        var battle = Task(2);
        UnitEntity boss = Only(battle, "Enemy_Boss");
        KillAllBut(battle, boss);
        // Waits until both boss skills have been used and are cooling down.
        Assert.True(GameRun.StepUntil(() => boss.GetSkillAbility("Boss_Rush").mCooldownTime > 0 && boss.GetSkillAbility("Boss_Skill").mCooldownTime > 0, 300));

        // With AI off, the boss stays still for the tap; 60 frames let current actions settle.
        battle.mIsAIEnable = false;
        Steps(60);
        UnitEntity player = battle.mPlayerUnit;
        player.mPosition = boss.mPosition - new Vector3(1.2f, 0, 0);
        float x = boss.mPosition.x;
        Up(Down(0));
        // The hit from the left pushes the boss 1.5 toward +x.
        Assert.Equal(x + 1.5f, boss.mPosition.x, 1);

        Assert.Null(GameRun.Find<GameOverDialog>());
        boss.mAttributeComponent.AddHP(-10000);
        Assert.True(GameOver().mWinTaskRoot.activeSelf);
    }

    [Fact]
    public void DaDaoQuickTapsRunItsComboInTurnAndItsChargeLeavesAfterimages()
    {
        var battle = Enter(() =>
        {
            // The weapon is unlocked and worn before entering, so the player fights with it.
            UserModel.Instance.UnlockNewWeapon("DaDao");
            UserModel.Instance.WearWeapon("DaDao");
            GameFunction.EnterTaskScene("Task_1", 0);
        });
        battle.mIsAIEnable = false;
        battle.mPlayerUnit.mPosition = battle.mEnemyTeamList[0].mPosition - new Vector3(1.2f, 0, 0);
        // Three taps 9 frames apart, then 30 frames. The log is captured to read which skill
        // executors were created.
        string log = TestEnv.Logged(() =>
        {
            for (int i = 0; i < 3; i++)
            {
                Up(Down(0), 9);
            }
            Steps(30);
        });
        // Takes the name after the log prefix on each matching line; the three taps must yield
        // exactly these four names in this order.
        var released = System.Text.RegularExpressions.Regex.Matches(log, "创建技能执行器:(\\S+)")
            .Cast<System.Text.RegularExpressions.Match>().Select(m => m.Groups[1].Value);
        Assert.Equal(new[] { "大刀劈", "大刀劈·一", "大刀劈·二", "大刀劈·三" }, released);

        GameRun.Find<GameUiController>().ButtonClick("skill1");
        // The skill button starts a charge whose afterimage effect shows more than two active
        // copies; all afterimage effects must then be gone within 60 frames.
        Assert.True(GameRun.StepUntil(() => battle.GetComponentsInChildren<EffectAfterimage>()
            .Any(e => e.transform.Cast<Transform>().Count(copy => copy.gameObject.activeSelf) > 2), 60));
        Assert.True(GameRun.StepUntil(() => battle.GetComponentsInChildren<EffectAfterimage>().Length == 0, 60));
    }
}
