/*
 * Checks start-up and the static data behind it, from a fresh environment or a restarted game.
 * LoadStaticData builds the tables without running the game: it prepares the static interface,
 * registers three data folders with their object types, runs the loading enumerator to its end,
 * then initialises the tables, in that order. The tests cover the loading screen and language
 * choice, the saved user across a restart, the first-run user built from the config table, lookups
 * that miss, and the daily refresh.
 */
using System.Collections.Generic;
using Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    static void LoadStaticData()
    {
        StaticDataInterface.PreInit();
        // Maps each data folder to the type used for its entries.
        ResourceManager.Instance.Init(new List<string> { "" }, new Dictionary<string, System.Type>
        {
            { "Data/Skill/", typeof(SydaVan.SkillDataObject) }, { "Data/Buff/", typeof(SydaVan.BuffDataObject) }, { "Data/Unit/", typeof(SydaVan.UnitDataObject) }
        });
        var load = ResourceManager.Instance.LoadAllResource("");
        // Steps the enumerator until it ends, so every resource is loaded before Init runs.
        while (load.MoveNext()) { }
        StaticDataInterface.Init();
    }

    [Fact]
    public void StartLoadsToTheLoginDialogWhichEntersTheTutorial()
    {
        TestEnv.Fresh();
        // With EN set in the config and the system language reported as simplified Chinese, the
        // start ends with ZH. The variable is cleared afterwards so later tests do not see it.
        Config.VERSION_LANGUARE = "EN";
        System.Environment.SetEnvironmentVariable("UNITY_SYSTEM_LANGUAGE", "ChineseSimplified");
        GameRun.Start();
        bool sawFull = false;
        // Notes whether the loading bar read 100% at any point before the login dialog appeared.
        Assert.True(GameRun.StepUntil(() =>
        {
            var loading = GameRun.Find<LoadingComponent>();
            if (loading != null && loading.mProgress.percentText.text == "100%") sawFull = true;
            return GameRun.Find<LoginDialog>() != null;
        }));
        Assert.True(sawFull);
        Assert.Empty(EngineLoop.Exceptions);
        System.Environment.SetEnvironmentVariable("UNITY_SYSTEM_LANGUAGE", null);
        Assert.Equal("ZH", Config.VERSION_LANGUARE);

        GameRun.Find<LoginDialog>().ButtonClick();
        Assert.True(GameRun.StepUntil(() => SceneManager.GetActiveScene().name == Constant.TUTORIAL_SCENE_NAME, 10));
        Assert.Null(GameRun.Find<LoginDialog>());
    }

    [Fact]
    public void SavedUserIsFoundOnTheNextStartAndLeadsHome()
    {
        // Log in, change the user, then lose focus to store it; after Restart the same 4321 gold
        // is read back.
        GameRun.Login();
        UserModel.Instance.mGold = 4321;
        UserModel.Instance.mIsFinishTutorial = true;
        EngineLoop.ApplicationFocus(false);

        GameRun.Restart();
        Assert.Equal(4321, UserModel.Instance.mGold);
        GameRun.Find<LoginDialog>().ButtonClick();
        Assert.True(GameRun.StepUntil(() => SceneManager.GetActiveScene().name == Constant.HOME_SCENE_NAME, 10));
    }

    [Fact]
    public void FirstRunUserComesFromTheConfigTable()
    {
        TestEnv.Fresh();
        // Only the tables are loaded. The new user's values come from config rows, the start
        // weapon has one entry per skill, and there are five furnishings.
        LoadStaticData();
        var configs = StaticDataInterface.Configs;
        UserModel user = UserModel.Instance;

        Assert.Equal(configs.GetLongDataById("StartGold"), user.mGold);
        Assert.Equal(configs.GetLongDataById("StartDiamond"), user.mDiamond);
        Assert.Equal(configs.GetLongDataById("StartSkillBookCounts"), user.mSkillBookCount);
        Assert.False(user.mIsFinishTutorial);
        string weapon = configs.GetDataById("StartWeaponID");
        Assert.Equal(weapon, user.mCurWearWeaponID);
        Assert.Equal(StaticDataInterface.WeaponInfo.GetData(weapon).SkillList.Count, user.mWeapons[weapon].Count);
        Assert.Equal(configs.GetDataById("StartTaskID"), user.mCurTaskId);
        Assert.True(user.mFurnishings.ContainsKey(configs.GetDataById("StartFurnish")));
        Assert.Equal(5, user.mFurnishings.Count);
    }

    [Fact]
    public void StaticTablesFindRowsAndAnswerNullForMissingOnes()
    {
        TestEnv.Fresh();
        LoadStaticData();
        // A missing config key gives an empty string, while the other tables give null for a
        // missing row.
        Assert.Equal("", StaticDataInterface.Configs.GetDataById("NoSuchKey"));
        Assert.Null(StaticDataInterface.Tasks.GetTaskDatasByID("NoSuchTask"));
        string task = StaticDataInterface.Configs.GetDataById("StartTaskID");
        List<string> stages = new List<string>();
        // GetChildTask follows the stage list split on ';' and gives null one past its end.
        Utils.ParseStrings(StaticDataInterface.Tasks.GetTaskDatasByID(task).ChildTask, ref stages, ';');
        Assert.Equal(stages[0], GameFunction.GetChildTask(task, 0).ID);
        Assert.Null(GameFunction.GetChildTask(task, stages.Count));
        Assert.NotNull(StaticDataInterface.Furnitures.GetFurnitureDatasByIDAndLevel(Constant.FURNITURE_TASK, 1));
        Assert.Null(StaticDataInterface.Furnitures.GetFurnitureDatasByIDAndLevel(Constant.FURNITURE_TASK, 99));
        Assert.True(StaticDataInterface.UserPlayer.GetPlayerDataByLevel(1).Hp > 0);
        Assert.Null(StaticDataInterface.UserPlayer.GetPlayerDataByLevel(999));
        int levels = StaticDataInterface.Skills.GetCount();
        // Skill data is found up to the count the table reports and not beyond it.
        Assert.NotNull(StaticDataInterface.Skills.GetSkillData(levels));
        Assert.Null(StaticDataInterface.Skills.GetSkillData(levels + 1));
        Assert.NotNull(StaticDataInterface.SkillLibrary.GetSkillDatasByID(1L));
        Assert.Null(StaticDataInterface.Adventure.GetAdventureData("NoSuchAdventure", 1));
        foreach (SydaVan.SkillDataObject skill in StaticDataInterface.WeaponInfo.GetData("DaDao").SkillList)
        {
            // The weapon's skill list holds the same objects as the skill table.
            Assert.Same(skill, StaticDataInterface.SkillInfo.GetData(skill.Id));
        }
        Assert.Null(StaticDataInterface.WeaponInfo.GetData("NoSuchWeapon"));
    }

    [Fact]
    public void ANewDayClearsTheDailyDataAndAdventureCounts()
    {
        TestEnv.Fresh();
        LoadStaticData();
        var daily = ReflashDataManager.Instance;
        daily.Init();
        daily.SetInt("Done", 3);
        var worldTime = new GameObject("WorldTime").AddComponent<WorldTimeManager>();
        worldTime.StartRefreshTime();
        // The first refresh clears the daily data; a second manager started in the same run leaves
        // the new value in place.
        Assert.Equal(0, daily.GetInt("Done"));
        daily.SetInt("Done", 4);
        worldTime.StopRefreshTime();
        new GameObject("WorldTime2").AddComponent<WorldTimeManager>().StartRefreshTime();
        Assert.Equal(4, daily.GetInt("Done"));

        UserModel user = UserModel.Instance;
        user.UpdateAdvantureTimes("Adv", 1);
        user.CheckRefreshData();
        Assert.Equal(1, user.mAdventures["Adv"][1]);
        // Adventure counts clear only once the last login is moved back a day in milliseconds (24
        // × 3600 × 1000).
        user.mLastLoginTimestamp -= 24 * 3600 * 1000L;
        user.CheckRefreshData();
        Assert.Equal(0, user.mAdventures["Adv"][1]);
    }
}
