/*
 * Plays the map pieces of the tutorial scene and the first task battle with the enemy AI switched
 * off, so only the test moves units. Put places a unit and gives two frames to the triggers. Tap
 * imitates the joystick with an optional drag and hold. Part looks up a named child of the root
 * Map object. Timing checks count frames against the delays in the test comments, and trap state
 * is read from MapTrapCtrl fields.
 */
using SydaVan;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

// The map parts as host/MapObjects.cs places them in the tutorial scene and BattleScene1, and the blade of Unit/Player.
public class MapTests
{
    static UnitEntity Enter(System.Action enter)
    {
        // The object GameRun.Enter returns has its AI flag cleared before any test step, and the
        // player unit is taken from BattleContext.
        GameRun.Enter(enter).mIsAIEnable = false;
        return BattleContext.Instance.mPlayerUnit;
    }

    static UnitEntity Task()
    {
        return Enter(() => GameFunction.EnterTaskScene("Task_1", 0));
    }

    static void Steps(int frames)
    {
        GameRun.StepUntil(() => false, frames);
    }

    static void Put(UnitEntity unit, float x, float y)
    {
        // Keeps the unit's z and changes only x and y.
        unit.mPosition = new Vector3(x, y, unit.mPosition.z);
        Steps(2);
    }

    /// <summary>A joystick press, a drag by dx pixels (0: none), frames held, and the release.</summary>
    static void Tap(float dx = 0, int frames = 0)
    {
        var joystick = GameRun.Find<JoystickController>();
        ((IPointerDownHandler)joystick).OnPointerDown(new PointerEventData { position = new Vector2(500, 500) });
        // A drag is sent only for a nonzero dx, so Tap() with no arguments stays a plain tap.
        if (dx != 0)
        {
            ((IDragHandler)joystick).OnDrag(new PointerEventData { position = new Vector2(500 + dx, 500) });
        }
        if (frames > 0)
        {
            Steps(frames);
            System.Threading.Thread.Sleep(320); // a long hold, timed on the real clock
        }
        ((IPointerUpHandler)joystick).OnPointerUp(new PointerEventData());
        // Two frames let the game handle the release before the caller checks.
        Steps(2);
    }

    static T Part<T>(string name) where T : UnityEngine.Component
    {
        // First throws if no root object is named Map, and a missing child makes Find return null,
        // so a wrong name fails here.
        return System.Linq.Enumerable.First(EngineLoop.RootObjects, g => g.name == "Map").transform.Find(name).GetComponent<T>();
    }

    [Fact]
    public void TutorialSpotsPromptEachStepAndAllowOnlyItUntilDone()
    {
        // The first login enters the tutorial, whose controller hangs off the HUD.
        UnitEntity player = Enter(() => GameRun.Find<LoginDialog>().ButtonClick());
        TutorialCtrl tutorial = GameRun.Find<GameUiController>().mTutorialCtrl;
        // The first tap brings up the move prompt.
        Tap();
        Assert.True(tutorial.mTutorialMove.activeSelf);
        // A short drag to the left is refused and x stays 0; a 100 pixel drag held for 20 frames
        // and 320 ms moves the player right and ends the step.
        Tap(-100); // a flick is refused
        Assert.Equal(0f, player.mPosition.x, 1);
        Tap(100, 20);
        Assert.True(player.mPosition.x > 1);
        Assert.False(tutorial.mTutorialMove.activeSelf || tutorial.mIsTutorialing);
        // Asking for a step shows its prompt wherever the player stands.
        tutorial.ShowTutorial(GameInteractiveSwitch.Tutorial_Attack);
        Assert.True(tutorial.mTutorialAttack.activeSelf); // the step asked for, wherever the player stands

        // The player passes 1.5 on the way to 3, and the tap at 3 prompts and completes the attack
        // step.
        Put(player, 1.5f, 0);
        Put(player, 3, 0);
        Tap();
        Assert.Equal(GameInteractiveSwitch.None, tutorial.mCurInteractiveSwitch); // prompted and done by the same tap

        // At x 5 the first tap prompts the blink and the second starts it; a 100 pixel flick then
        // carries the player to x 8 within 30 frames.
        Put(player, 5, 0);
        Tap();
        Assert.True(tutorial.mTutorialBlink.activeSelf);
        Tap();
        Assert.True(tutorial.mIsTutorialing);
        Tap(100);
        Steps(30);
        Assert.Equal(8f, player.mPosition.x, 1);
        Assert.False(tutorial.mIsTutorialing);

        // The next tap prompts the skill release and shows the skill buttons. A flick is ignored,
        // x stays at 8, and only the skill button ends the step.
        Tap();
        Assert.True(tutorial.mTutorialReleaseSkill.activeSelf && tutorial.mSkillButtonRoot.activeSelf);
        Tap(100);
        Assert.Equal(8f, player.mPosition.x, 1);
        GameRun.Find<GameUiController>().ButtonClick("skill1");
        Assert.False(tutorial.mIsTutorialing);
        Steps(30);
        // After 30 frames the barrel shows its broken sprite, its collider is gone, one book is
        // counted and the engine loop has logged no exception.
        var barrel = Part<UnitController>("Barrel");
        Assert.Same(barrel.mDeadSprite, barrel.mSprite.sprite); // the blade's touch during the skill
        Assert.Null(barrel.GetComponent<Collider2D>());
        Assert.Equal(1, GameRun.Find<SelfPlayerController>().mAddBookCount); // the book on the way
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TutorialWinMarksItFinishedAndTheNextLoginGoesHome()
    {
        Enter(() => GameRun.Find<LoginDialog>().ButtonClick());
        foreach (UnitEntity enemy in BattleContext.Instance.mEnemyTeamList.ToArray())
        {
            enemy.mAttributeComponent.AddHP(-10000);
        }
        // Up to 60 frames are allowed for the game-over dialog.
        Assert.True(GameRun.StepUntil(() => GameRun.Find<GameOverDialog>() != null, 60));
        Steps(1);
        Assert.True(GameRun.Find<GameOverDialog>().mWinTutorialRoot.activeSelf);
        // Losing focus is the step that stores the user; the restarted game reads it, so the login
        // leads home and not back to the tutorial.
        EngineLoop.ApplicationFocus(false);

        GameRun.Restart();
        GameRun.Find<LoginDialog>().ButtonClick();
        Assert.True(GameRun.StepUntil(() => SceneManager.GetActiveScene().name == Constant.HOME_SCENE_NAME, 10));
    }

    [Fact]
    public void LeverOpensItsTrapAfterTheDelayWhichHurtsThenTheResetClosesIt()
    {
        UnitEntity player = Task();
        var trap = Part<MapTrapCtrl>("LeverTrap");
        // Standing at (-3, 0) presses the lever.
        Put(player, -3, 0);
        Steps(70); // the lever's 0.3 s, then the trap's 1 s delay
        Assert.Equal(TrapStatus.Close, trap.mTrapStatus);
        // At 85 frames in all the 1.3 s has passed: the trap is open and its reset is scheduled,
        // so the id is no longer -1.
        Steps(15);
        Assert.Equal(TrapStatus.Open, trap.mTrapStatus);
        Assert.NotEqual(-1, trap.mResetActionID);

        int hp = player.mAttributeComponent[AttributeType.Hp];
        // At (-3, -3) the player stands in the open trap and loses HP.
        Put(player, -3, -3);
        Assert.True(player.mAttributeComponent[AttributeType.Hp] < hp);
        Put(player, -3, 0); // ignored while the reset is pending
        Put(player, 0, 3);
        Steps(240); // the 3 s reset, then the lever's 0.3 s back
        // Once reset, the trap is closed, the first trigger's switch value is false and the reset
        // id is back at -1.
        Assert.Equal(TrapStatus.Close, trap.mTrapStatus);
        Assert.False(trap.mTriggersRoot.GetChild(0).GetComponent<MapSwitchTriggerCtrl>().mCurSwitchValue);
        Assert.Equal(-1, trap.mResetActionID);
    }

    [Fact]
    public void InteractiveSwitchIsArmedByStandingAndFlippedByATapWithTheCameraPan()
    {
        UnitEntity player = Task();
        var trap = Part<MapTrapCtrl>("InteractiveTrap");
        var ctrl = GameRun.Find<SelfPlayerController>();
        // A tap while the player is away from the switch leaves the trap closed.
        Tap();
        Steps(30);
        Assert.Equal(TrapStatus.Close, trap.mTrapStatus); // a tap elsewhere does nothing
        UnitEntity bandit = BattleContext.Instance.mEnemyTeamList[0];
        Vector3 stand = bandit.mPosition;
        // An enemy moved onto the switch and back off does not arm it.
        Put(bandit, -3, 3);
        Put(bandit, stand.x, stand.y);
        Assert.False(trap.mIsWaitingInteractive); // an enemy passing through does not arm it
        // Only the player standing on it arms the switch. A tap then starts the change, pauses the
        // battle and pans the camera to x -9; when the pan ends the trap is open and the battle
        // running again.
        Put(player, -3, 3);
        Assert.True(trap.mIsWaitingInteractive);
        Tap();
        Steps(25);
        Assert.True(ctrl.mIsMoveCamera && trap.mIsChanging);
        Assert.Equal(BattleStatus.Pasue, BattleContext.Instance.mGameStatus);
        Steps(60);
        Assert.Equal(-9f, Camera.main.transform.position.x, 1);
        Assert.True(GameRun.StepUntil(() => !ctrl.mIsMoveCamera, 200));
        Assert.Equal(TrapStatus.Open, trap.mTrapStatus);
        Assert.Equal(BattleStatus.Running, BattleContext.Instance.mGameStatus);
        // Stepping off disarms the switch.
        Put(player, 0, 3);
        Assert.False(trap.mIsWaitingInteractive);
    }

    [Fact]
    public void BookPickedUpIsShownOnTheWin()
    {
        UnitEntity player = Task();
        // At x -1.5 the player picks up the book before the enemies die, so the win shows 1 book
        // and the move-point marker has faded to alpha 0.
        Put(player, -1.5f, 0);
        foreach (UnitEntity enemy in BattleContext.Instance.mEnemyTeamList.ToArray())
        {
            enemy.mAttributeComponent.AddHP(-10000);
        }
        Assert.True(GameRun.StepUntil(() => GameRun.Find<GameOverDialog>() != null, 60));
        Steps(1);
        Assert.Equal("1", GameRun.Find<GameOverDialog>().mAddBookCount.text);
        Assert.False(Part<MovePointController>("MovePoint").mPoint.color.a > 0);
    }

    [Fact]
    public void LoopTrapStaysClosedForATicksOpenForBAndHurtsByDifficulty()
    {
        UnitEntity player = Task();
        var trap = Part<MapTrapCtrl>("LoopTrap");
        // Hurt 10 at difficulty 2 with coefficient 1.5 gives 10 × 1.5² = 22.5, applied as 22 per
        // hit, so the HP lost is a multiple of 22.
        trap.mHurt = 10;
        GameManager.Instance.mDifficultLevel = 2;
        GameManager.Instance.mDifficultLevelCoefficient = 1.5f;
        // Closed at 170 frames and open by 190; 130 frames after the player steps out it is closed
        // again.
        Steps(170);
        Assert.Equal(TrapStatus.Close, trap.mTrapStatus);
        Steps(20);
        Assert.Equal(TrapStatus.Open, trap.mTrapStatus);
        int hp = player.mAttributeComponent[AttributeType.Hp];
        Put(player, 0, -3); // 10 x 1.5^2, on entering and each stay
        int lost = hp - player.mAttributeComponent[AttributeType.Hp];
        Assert.True(lost > 0 && lost % 22 == 0);
        Put(player, 0, 3);
        Steps(130);
        Assert.Equal(TrapStatus.Close, trap.mTrapStatus);
    }

    [Fact]
    public void PlainSwitchIsOneShot()
    {
        UnitEntity player = Task();
        var trap = Part<MapTrapCtrl>("LeverTrap");
        // With reset off, the trigger's collider is gone after the first press, so a second visit
        // does nothing and the trap stays open.
        trap.mIsReset = false;
        Put(player, -3, 0);
        Assert.Null(trap.mTriggersRoot.GetChild(0).GetComponent<BoxCollider2D>());
        Steps(90);
        Assert.Equal(TrapStatus.Open, trap.mTrapStatus);
        Put(player, 0, 3);
        Put(player, -3, 0);
        Steps(90);
        Assert.Equal(TrapStatus.Open, trap.mTrapStatus);
    }

    [Fact]
    public void BladeOfThePlayersPrefabBreaksTheBarrelOnlyWhileAnAttackPlays()
    {
        UnitEntity player = Task();
        // The Weapon child of the player's view carries the weapon tag. It stays disabled at rest,
        // so standing by the barrel at x -4.5 breaks nothing, while the skill2 attack breaks it
        // within 30 frames.
        var blade = player.mUnitViewComponent.mGameObject.transform.Find("Weapon").GetComponent<Collider2D>();
        var barrel = Part<UnitController>("Barrel");
        Assert.Equal(Constant.TAG_WEAPON, blade.tag);
        Put(player, -4.5f, 0);
        Steps(30);
        Assert.False(blade.enabled);
        Assert.NotSame(barrel.mDeadSprite, barrel.mSprite.sprite);
        GameRun.Find<GameUiController>().ButtonClick("skill2");
        Steps(30);
        Assert.Same(barrel.mDeadSprite, barrel.mSprite.sprite);
    }
}
