/*
 * Drives the home scene and its dialogs through GameRun, which enters a scene, advances frames and
 * finds live components. Each test starts from Home() or from a battle entered through
 * GameFunction, then reads the shared UserModel and dialog texts. Dialogs are opened by their real
 * trigger and given one frame before GameRun.Find looks them up. Battles end through Win, which
 * drains every enemy's HP and waits for the game-over dialog, and SceneIs confirms scene changes.
 * Refusals are checked through the text of the newest tip.
 */
using System.Linq;
using SydaVan;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class HomeTests
{
    /// <summary>
    /// Passes a condition that never holds, so the wait ends only when the frame count runs out;
    /// this is the plain way to advance a fixed number of frames.
    /// </summary>
    static void Steps(int frames)
    {
        GameRun.StepUntil(() => false, frames);
    }

    /// <summary>
    /// Runs the given scene entry through GameRun and returns the shared user model, so one test
    /// can both set up and check the same user.
    /// </summary>
    static UserModel Enter(System.Action enter)
    {
        GameRun.Enter(enter);
        return UserModel.Instance;
    }

    static UserModel Home()
    {
        return Enter(GameFunction.EnterHomeScene);
    }

    /// <summary>Does what opens the dialog (a button, a spot), then lets it start.</summary>
    static T Open<T>(System.Action open) where T : BaseDialog
    {
        open();
        Steps(1);
        // Find gives null when nothing opened, and the tests use that to show that a tap did
        // nothing.
        return GameRun.Find<T>();
    }

    static void Hud(string button)
    {
        // Clicks a HUD button by passing its name to the HUD controller's ButtonClick.
        GameRun.Find<GameUiController>().ButtonClick(button);
    }

    static string LastTip()
    {
        // Takes the last Text under the tip component as the newest tip, so it must be read right
        // after the action that raised it.
        return GameRun.Find<TipComponent>().GetComponentsInChildren<Text>().Last().text;
    }

    static void Tap()
    {
        // A press and a release at the same screen point with no drag between them, used as a tap
        // on whatever spot the player stands on.
        var joystick = GameRun.Find<JoystickController>();
        ((IPointerDownHandler)joystick).OnPointerDown(new PointerEventData { position = new Vector2(500, 500) });
        ((IPointerUpHandler)joystick).OnPointerUp(new PointerEventData { position = new Vector2(500, 500) });
    }

    static void MovePlayer(Vector3 position)
    {
        // Sets the position directly, then three frames pass so the spot triggers can see the
        // player there before the next tap.
        BattleContext.Instance.mPlayerUnit.mPosition = position;
        Steps(3);
    }

    static void Win()
    {
        // Works on a copy of the enemy team, so the loop does not depend on the list staying the
        // same while units die.
        foreach (UnitEntity enemy in BattleContext.Instance.mEnemyTeamList.ToList())
        {
            enemy.mAttributeComponent.AddHP(-10000);
        }
        // Allows up to 200 frames for the game-over dialog, then one more frame before the caller
        // reads it.
        Assert.True(GameRun.StepUntil(() => GameRun.Find<GameOverDialog>() != null, 200));
        Steps(1);
    }

    static bool SceneIs(string name)
    {
        // A scene counts as entered only when it is the active scene and its HUD controller
        // exists, within 10 frames.
        return GameRun.StepUntil(() => SceneManager.GetActiveScene().name == name && GameRun.Find<GameUiController>() != null, 10);
    }

    [Fact]
    public void ATapAtAFurnitureSpotOpensItsDialogAndNotAfterLeavingIt()
    {
        Home();
        var spots = EngineLoop.RootObjects.Select(r => r.GetComponent<InteractiveSwitchCtrl>()).Where(s => s != null).ToList();
        // The home has five interactive spots, and the task spot is picked by its switch value,
        // not by its place in the list.
        Assert.Equal(5, spots.Count);
        var openTask = spots.First(s => s.mSwitch == GameInteractiveSwitch.Home_OpenTask);
        MovePlayer(openTask.transform.position);
        Tap();
        // The tap already opened the dialog, so Open gets an empty action and only waits a frame.
        var start = Open<TaskStartDialog>(() => { });
        Assert.Equal("山贼来袭", start.mTaskCtrl.mName.text);
        start.ButtonClick("Cancle");
        // Leaving the spot resets the player's switch to None, so the next tap opens nothing.
        MovePlayer(Vector3.zero);
        Assert.Equal(GameInteractiveSwitch.None, GameRun.Find<SelfPlayerController>().mGameSwitch);
        Tap();
        Assert.Null(Open<TaskStartDialog>(() => { }));

        // Back on the spot, OK starts the task battle: the first battle scene, entered with the
        // Task scene type.
        MovePlayer(openTask.transform.position);
        Tap();
        Open<TaskStartDialog>(() => { }).ButtonClick("OK");
        Assert.True(SceneIs("BattleScene1"));
        Assert.Equal(BattleSceneType.Task, GameModel.Instance.mEnterSceneType);
    }

    [Fact]
    public void HudShowsTheUserAndItsTickFillsTheSkillLibrary()
    {
        UserModel user = Home();
        var ui = GameRun.Find<GameUiController>();
        // Start values of the test user: 1000 gold, the first stage and the home music.
        Assert.Equal("1000", ui.mGold.text);
        Assert.Equal("太刀", ui.mWeaponName.text);
        Assert.Equal("阶段 1", ui.TaskChildIndex.text);
        Assert.Equal("HomeBgm", AudioManager.Instance.mBgmAudioSource.clip.name);
        // These changes go straight to the model, and the HUD only shows them after frames pass.
        user.mGold = 77;
        user.mSkillBookCount = 2;
        // 61 frames let one tick of the skill library run; with two books the collected total ends
        // at 2, matching the per-second rate the library dialog shows.
        Steps(61);
        Assert.Equal("77", ui.mGold.text);
        Assert.Equal(2, user.mGrandTotalSkillPoint);
        Assert.True(user.mFurnishings.ContainsKey(Constant.FURNITURE_BOOK_STORE));
        user.UpdateFurnishings(Constant.FURNITURE_BOOK_STORE, 2);
        user.mSkillBookCount = 3; // more books keep the upgraded shelf
        Assert.Equal(2, user.mFurnishings[Constant.FURNITURE_BOOK_STORE]);
    }

    [Fact]
    public void LevelUpTakesTheLeftLevelsExpAndIsRefusedForExpGoldAndDiamonds()
    {
        UserModel user = Home();
        // 190 exp against a level 1 need of 100: the level-up leaves 90 exp, takes 200 of the 1000
        // gold, and the dialog then shows 90 of the 150 that level 2 needs.
        user.UpdatePlayerExp(190);
        var info = Open<PlayerInfoDialog>(() => Hud("talent"));
        info.ButtonClick("upGrade");
        Assert.Equal(2, user.mCurLevel);
        Assert.Equal(190 - 100, user.mCurExp);
        Assert.Equal(800, user.mGold);
        Assert.Equal("90/150", info.mExpValue.text);
        // With 90 of 150 exp the second press is refused with the exp tip.
        info.ButtonClick("upGrade");
        Assert.Equal("升级经验不足", LastTip());
        // Exp is now enough, so zero gold gives the gold tip.
        user.UpdatePlayerExp(1000);
        user.mGold = 0;
        info.ButtonClick("upGrade");
        Assert.Equal("铜币不足", LastTip());
        info.ButtonClick("close");
        // Level 5 with 5000 gold and no diamonds: this level-up also asks for diamonds and is
        // refused, leaving the level at 5. The dialog is reopened after a frame so it reads the
        // new level.
        user.mCurLevel = 5;
        user.mGold = 5000;
        user.mDiamond = 0;
        Steps(1);
        Open<PlayerInfoDialog>(() => Hud("talent")).ButtonClick("upGrade");
        Assert.Equal("钻石不足", LastTip());
        Assert.Equal(5, user.mCurLevel);
    }

    [Fact]
    public void SkillStudyCostsBooksAndGoldAndIsRefusedWithoutThem()
    {
        UserModel user = Home();
        Open<PlayerInfoDialog>(() => Hud("talent"));
        var skill = Open<SkillDialog>(() => GameRun.Find<PlayerInfoDialog>().ButtonClick("skill1"));
        // Without books the study is refused with the book tip.
        skill.ButtonClick("study");
        Assert.Equal("秘籍不足", LastTip());
        user.mSkillBookCount = 1;
        // One book and 1000 gold: the first skill of the worn weapon goes to level 2, which costs
        // 100 gold and the single book.
        skill.ButtonClick("study");
        Assert.Equal(2, user.GetWeaponSkillLevel("TaiDao", user.GetCurSkillID(0)));
        Assert.Equal(900, user.mGold);
        Assert.Equal("0", skill.mAllSkillBooks.text);
        // With books but no gold, the refusal is the gold tip.
        user.mGold = 0;
        user.mSkillBookCount = 5;
        skill.ButtonClick("study");
        Assert.Equal("铜币不足", LastTip());
    }

    [Fact]
    public void SkillLibraryCollectsItsPointsAndStudyWaitsForTheCoolDown()
    {
        UserModel user = Home();
        user.mSkillBookCount = 3;
        user.mGrandTotalSkillPoint = 40;
        // Opened the way a home spot opens it, without moving the player there.
        var library = Open<SkillLibraryDialog>(() => GameFunction.OpenInteractiveDialog(GameInteractiveSwitch.Home_Skill));
        // Three books give a rate of 3 per second.
        Assert.Equal("3/s", library.mAddSkillPoints.text);
        // Collecting moves all 40 stored points into talent points and leaves the store at 0 of
        // 100.
        library.ButtonClick("getSkillPoint");
        Assert.Equal(40, user.mTalentPoints);
        Assert.Equal("0/100", library.mGetSkillPoints.text);
        // The first study raises the level to 2 and starts the cool-down; the second press falls
        // inside the cool-down and changes nothing.
        library.ButtonClick("study");
        library.ButtonClick("study");
        Assert.Equal(2, user.mSkillLibraryLevel);
        Assert.Equal(Constant.SKILL_LIBRARY_CD, user.mSkillLibraryCD);
        user.mSkillLibraryCD = 0;
        library.ButtonClick("study"); // level 2 asks a home level of 8, the home has 5
        Assert.Equal(2, user.mSkillLibraryLevel);
        // A task-furniture level of 20 meets the home-level rule, so at level 5 only the level cap
        // stops the study.
        user.mFurnishings[Constant.FURNITURE_TASK] = 20;
        user.mSkillLibraryLevel = 5;
        library.ButtonClick("study"); // the highest level
        Assert.Equal(5, user.mSkillLibraryLevel);
    }

    [Fact]
    public void FurnitureUpgradesForGoldUpToTheHighestLevel()
    {
        UserModel user = Home();
        // The first furniture item found is the skill furniture, as the last check shows.
        Open<FurnishingDialog>(() => Hud("furnish"));
        var item = GameRun.Find<FurnishingItemCtrl>();
        // Level 1 to 2 costs 500 of the 1000 gold; the next step costs more than the 500 that is
        // left.
        item.ButtonClick();
        Assert.Equal(500, user.mGold);
        Assert.Equal("Lv. 2", item.mLevel.text);
        item.ButtonClick();
        Assert.Equal("金币不足", LastTip());
        // With 5000 gold the step to level 3 costs 1500 (5000 to 3500); the next press is refused
        // at the top level and charges nothing.
        user.mGold = 5000;
        item.ButtonClick();
        item.ButtonClick();
        Assert.Equal("已达最大等级", LastTip());
        Assert.Equal(3500, user.mGold);
        Assert.Equal(3, user.mFurnishings[Constant.FURNITURE_SKILL]);
    }

    [Fact]
    public void WeaponDialogUnlocksForGoldAndWearsTheWeapon()
    {
        UserModel user = Home();
        var info = Open<PlayerInfoDialog>(() => Hud("talent"));
        var dialog = Open<WeaponDialog>(() => info.ButtonClick("weapon"));
        // Moves to the next weapon; wearing it while it is locked leaves TaiDao worn.
        dialog.ButtonClick("next");
        dialog.ButtonClick("wear");
        Assert.Equal("TaiDao", user.mCurWearWeaponID);
        // At 1000 gold the unlock is refused; at 2500 it costs 2000, and the second press takes
        // nothing more.
        dialog.ButtonClick("unlock");
        Assert.Equal("铜币不足", LastTip());
        user.mGold = 2500;
        dialog.ButtonClick("unlock");
        dialog.ButtonClick("unlock");
        Assert.Equal(500, user.mGold);
        // Wearing the unlocked DaDao changes the model at once, and the HUD name shows it after
        // two frames.
        dialog.ButtonClick("wear");
        Steps(2);
        Assert.Equal("DaDao", user.mCurWearWeaponID);
        Assert.Equal("大刀", GameRun.Find<GameUiController>().mWeaponName.text);
        Assert.True(dialog.mWearingRoot.activeSelf);
        // The open info dialog sums and hands on the worn weapon.
        Assert.Equal((StaticDataInterface.UserPlayer.GetPlayerDataByLevel(1).Attack + 18).ToString(), info.mAttackValue.text);
        // The skill dialog opened from the info dialog lists the first skill of the weapon now
        // worn.
        info.ButtonClick("skill1");
        Steps(1);
        Assert.Equal(StaticDataInterface.WeaponInfo.GetData("DaDao").SkillList[0].Name, GameRun.Find<SkillDialog>().mSkillName.text);
    }

    [Fact]
    public void TaskInfoRefusesALockedStageAndOkStartsTheChosenOne()
    {
        Home();
        Open<TaskDialog>(() => Hud("task"));
        var items = GameRun.Find<TaskDialog>().GetComponentsInChildren<TaskItemCtrl>();
        // Two stages are listed, and the second stays locked until the first is done.
        Assert.Equal(2, items.Length);
        var locked = Open<TaskInfoDialog>(items[1].ButtonClick);
        // OK on a locked stage only shows the lock tip.
        locked.ButtonClick("ok");
        Assert.Equal("请先完成前置的悬赏", LastTip());
        locked.ButtonClick("close");
        Steps(1);
        var info = Open<TaskInfoDialog>(items[0].ButtonClick);
        // Choosing the locked index inside an open stage dialog gives the same tip and keeps index
        // 0, so OK starts Task_1 at stage 0.
        info.ButtonSelectIndex(1);
        Assert.Equal("请先完成前置的悬赏", LastTip());
        info.ButtonClick("ok");
        Assert.True(SceneIs("BattleScene1"));
        // Entering the battle leaves no task list behind.
        Assert.Null(GameRun.Find<TaskDialog>());
        Assert.Equal("Task_1", GameModel.Instance.mTaskID);
        Assert.Equal(0, GameModel.Instance.mTaskIndex);
    }

    [Fact]
    public void TaskWinPaysTheNextStageAndItsButtonEntersIt()
    {
        // Enters stage 0 of Task_1 directly, without a home visit.
        UserModel user = Enter(() => GameFunction.EnterTaskScene("Task_1", 0));
        GameRun.Find<SelfPlayerController>().mAddBookCount = 2; // books picked up in the stage
        Win();
        var over = GameRun.Find<GameOverDialog>();
        // The win pays 150 gold on top of 1000 and 40 exp, adds the two picked-up books to the
        // user and moves the task index to 1. The nextTask button then enters that stage in the
        // second battle scene.
        Assert.Equal("150", over.mAddGold.text);
        Assert.Equal("2", over.mAddBookCount.text);
        Assert.Equal(2, user.mSkillBookCount);
        Assert.Equal(1150, user.mGold);
        Assert.Equal(40, user.mCurExp);
        Assert.Equal(1, user.mCurTaskIndex);
        over.ButtonClick("nextTask");
        Assert.True(SceneIs("BattleScene2"));
        Assert.Equal(1, GameModel.Instance.mTaskIndex);
    }

    [Fact]
    public void FinishingATaskUnlocksItsFurnitureTheNextTaskAndShowsTheResultAtHome()
    {
        // Stage 2 is the stage whose win finishes Task_1: the table furniture unlocks at level 1
        // and the user moves on to Task_2.
        UserModel user = Enter(() => GameFunction.EnterTaskScene("Task_1", 2));
        Win();
        Assert.Equal(1, user.mFurnishings["Furniture_Table"]);
        Assert.Equal("Task_2", user.mCurTaskId);
        // Back home, the result dialog shows the 500 gold reward after one frame. Once it is
        // closed, entering home again, even after a furniture upgrade, does not bring it back.
        GameRun.Find<GameOverDialog>().ButtonClick("homeFinishTask");
        Assert.True(SceneIs(Constant.HOME_SCENE_NAME));
        Steps(1);
        Assert.Equal("500", GameRun.Find<TaskResultDialog>().mAddGold.text);
        GameRun.Find<TaskResultDialog>().ButtonClick("OK");
        Open<FurnishingDialog>(() => Hud("furnish"));
        GameRun.Find<FurnishingItemCtrl>().ButtonClick();
        GameFunction.EnterHomeScene();
        Assert.True(SceneIs(Constant.HOME_SCENE_NAME));
        Steps(1);
        Assert.Null(GameRun.Find<TaskResultDialog>());
    }

    [Fact]
    public void AdventureDialogEntersTheChosenDifficultyAndItsWinPays()
    {
        UserModel user = Home();
        var dialog = Open<AdventureDialog>(() => GameFunction.OpenInteractiveDialog(GameInteractiveSwitch.Home_Adventure));
        var items = dialog.GetComponentsInChildren<AdventureItemCtrl>();
        // The first difficulty starts selected, and a click moves the single selection to another
        // item.
        Assert.Equal(new[] { true, false, false }, items.Select(i => i.mSelectImage.gameObject.activeSelf));
        items[1].ButtonClick();
        Assert.Equal(new[] { false, true, false }, items.Select(i => i.mSelectImage.gameObject.activeSelf));
        // The second difficulty enters BattleScene4 with task index 2.
        dialog.ButtonClick("ok");
        Assert.True(SceneIs("BattleScene4"));
        Assert.Equal(2, GameModel.Instance.mTaskIndex);
        Win();
        Assert.True(GameRun.Find<GameOverDialog>().mWinAdventureRoot.activeSelf);
        // The win shows the adventure root and leaves the user with 1600 gold, 60 diamonds and 2
        // books.
        Assert.Equal(1600, user.mGold);
        Assert.Equal(60, user.mDiamond);
        Assert.Equal(2, user.mSkillBookCount);
        GameRun.Find<GameOverDialog>().ButtonClick("home");
        Assert.True(SceneIs(Constant.HOME_SCENE_NAME));
    }

    [Fact]
    public void ADialogUnderACustomKeyIsOpenedOnceAndAgainAfterClosing()
    {
        Home();
        // The third argument is the dialog key. A second create under a live key opens no second
        // dialog, DestroyDialog returns true for that key, and the key can be used again
        // afterwards.
        DialogManager.Instance.CreateDialog("UI/Task/TaskDialog", null, "tasks");
        DialogManager.Instance.CreateDialog("UI/Task/TaskDialog", null, "tasks");
        Steps(1);
        Assert.Single(EngineLoop.RootObjects.SelectMany(g => g.GetComponentsInChildren<TaskDialog>()));
        Assert.True(DialogManager.Instance.DestroyDialog("tasks"));
        Steps(1);
        DialogManager.Instance.CreateDialog("UI/Task/TaskDialog", null, "tasks");
        Steps(1);
        Assert.NotNull(GameRun.Find<TaskDialog>());
    }

    [Fact]
    public void LoadingCircleShowsAfterItsDelayUnlessRemovedFirst()
    {
        Home();
        var circle = GameRun.Find<LoadingCricleComponent>();
        GameObject spinner = circle.cricle.transform.parent.gameObject;
        // With a 0.5 s delay the root shows at once but the spinner only after the delay: 20
        // frames fall short of it and 40 pass it.
        DialogManager.Instance.AddLoadingCricle(0.5f);
        Steps(20);
        Assert.True(circle.rootNode.activeSelf && !spinner.activeSelf);
        Steps(20);
        Assert.True(spinner.activeSelf);
        // A remove right after an add keeps anything from showing, even 40 frames later.
        DialogManager.Instance.RemoveLoadingCricle();
        DialogManager.Instance.AddLoadingCricle(0.5f);
        DialogManager.Instance.RemoveLoadingCricle();
        Steps(40);
        Assert.False(circle.rootNode.activeSelf || spinner.activeSelf);
    }

    [Fact]
    public void SettingPausesTheBattleUntilGoOnAndHomeAsksFirst()
    {
        Enter(() => GameFunction.EnterTaskScene("Task_1", 0));
        // The setting dialog stops time (scale 0); goon sets the scale back to 1 and closes the
        // dialog.
        GameRun.Find<BattleSettingCtrl>().ButtonClick();
        Steps(1);
        Assert.Equal(0, Time.timeScale);
        GameRun.Find<SettingDialog>().ButtonClick("goon");
        Steps(1);
        Assert.Equal(1, Time.timeScale);
        Assert.Null(GameRun.Find<SettingDialog>());

        var pop = GameRun.Find<PopComponent>();
        // Custom button labels hold for that pop only; the pop raised by the HUD Home button has
        // the default labels.
        DialogManager.Instance.AddPopDialog("?", () => { }, () => { }, "Yes", "No");
        Assert.Equal("Yes No", pop.textOk.text + " " + pop.textCancel.text);
        pop.ButtonEvent("cancel");
        Hud("Home");
        Assert.Equal("OK Cancel", pop.textOk.text + " " + pop.textCancel.text);
        // Cancel keeps the battle running; OK goes home and clears the scene type used to enter.
        GameRun.Find<PopComponent>().ButtonEvent("cancel");
        Steps(2);
        Assert.Equal("BattleScene1", SceneManager.GetActiveScene().name);
        Hud("Home");
        GameRun.Find<PopComponent>().ButtonEvent("ok");
        Assert.True(SceneIs(Constant.HOME_SCENE_NAME));
        Assert.Equal(BattleSceneType.None, GameModel.Instance.mEnterSceneType);
    }
}
