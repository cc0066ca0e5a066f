/*
 * Checks the non-combat helpers in isolation: UserModel save and load through PlayerPrefsEx,
 * resource loading and listing, scheduler repeat counts, message routing, CSV parsing, and day and
 * time helpers. Tests that touch singletons reset the environment first; the CSV and time tests
 * use no shared state.
 */
using System.Collections.Generic;
using Serialization;
using UnityEngine;
using Xunit;

public class FoundationTests
{
    [Fact]
    public void PlayerPrefsExRoundTripsUserModelWithoutFiringSetters()
    {
        TestEnv.Fresh();
        var user = new UserModel { mGold = 1234, mDiamond = 56, mIsFinishTutorial = true, mCurTaskId = "Task1" };
        user.mWeapons.Add("TaiDao", new SerializableDictionary<string, int> { { "Skill1", 3 } });
        user.mAdventures.Add("Adv1", new SerializableDictionary<int, int> { { 2, 5 } });
        PlayerPrefsEx.SetObject("user", user);

        // Listeners are added after saving, so any message seen would come from GetObject; loading
        // is expected to send none.
        var log = new MessageLog();
        foreach (string route in new[] { Constant.MSG_UPDATE_GOLD, Constant.MSG_UPDATE_DIAMOND, Constant.MSG_UPDATE_SKILL_BOOK_COUNT })
        {
            MessageManager.GetInstance().AddListener(route, log);
        }
        UserModel loaded = PlayerPrefsEx.GetObject<UserModel>("user");

        // A new instance, with the nested dictionaries rebuilt.
        Assert.NotSame(user, loaded);
        Assert.Equal(1234, loaded.mGold);
        Assert.Equal(56, loaded.mDiamond);
        Assert.True(loaded.mIsFinishTutorial);
        Assert.Equal("Task1", loaded.mCurTaskId);
        Assert.Equal(3, loaded.mWeapons["TaiDao"]["Skill1"]);
        Assert.Equal(5, loaded.mAdventures["Adv1"][2]);
        Assert.Empty(log.Routes);
        // A missing key yields null, or the default that was passed in.
        Assert.Null(PlayerPrefsEx.GetObject<UserModel>("missing"));
        Assert.Same(user, PlayerPrefsEx.GetObject("missing", user));
    }

    [Fact]
    public void ResourceManagerLoadsCachesAndFiltersTheList()
    {
        TestEnv.Fresh("Resources");
        ResourceManager.Instance.Init(new List<string> { "" }, null);

        TextAsset text = ResourceManager.Instance.LoadResource<TextAsset>("Texts/hello.txt");
        Assert.Equal("hello", text.text);
        // Loading without the extension returns the same cached object.
        Assert.Same(text, ResourceManager.Instance.LoadResource<TextAsset>("Texts/hello"));
        Assert.Equal("hello", ResourceManager.Instance.LoadResourceEditText("Texts/hello.txt"));
        // A missing text file reads as an empty string.
        Assert.Equal("", ResourceManager.Instance.LoadResourceEditText("Texts/none.txt"));
        // Paths under /UI come back without the leading slash and in this order; an empty prefix
        // lists all four files.
        Assert.Equal(new[] { "UI/a.prefab", "UI/Sub/b.png" }, ResourceManager.Instance.GetFileList("/UI"));
        Assert.Equal(4, ResourceManager.Instance.GetFileList("").Count);
    }

    [Fact]
    public void SchedulerCountsLoopsAndRemoves()
    {
        TestEnv.Fresh();
        var scheduler = SchedulerManager.Instance;
        int twice = 0, once = 0, forever = 0;
        // A repeat count of 1 is expected to give two calls. The once timer fires a single time,
        // and the endless one fires each second, 5 times over the ten 0.5 s steps.
        scheduler.Scheduler(() => twice++, 1f, 1);
        scheduler.SchedulerOnce(() => once++, 0.5f);
        System.Action endless = scheduler.Scheduler(() => forever++, 1f);
        for (int i = 0; i < 10; i++)
        {
            EngineLoop.Step(0.5f);
            scheduler.Update();
        }
        Assert.Equal(2, twice);
        Assert.Equal(1, once);
        Assert.Equal(5, forever);

        // Removing by the action Scheduler returned stops any further calls.
        scheduler.RemoveScheduler(endless);
        EngineLoop.Step(1f);
        scheduler.Update();
        Assert.Equal(5, forever);
    }

    [Fact]
    public void MessagesGoToHandlersInOrderUntilRemoved()
    {
        TestEnv.Fresh();
        var manager = MessageManager.GetInstance();
        var first = new MessageLog { Name = "a:" };
        var second = new MessageLog { Name = "b:" };
        manager.AddListener("r", first);
        manager.AddListener("r", second);
        // Adding first a second time is ignored, so it gets one entry per emit.
        manager.AddListener("r", first);
        manager.EmitMessage("r");
        Assert.Equal(new[] { "a:r" }, first.Routes);
        Assert.Equal(new[] { "b:r" }, second.Routes);

        manager.RemoveListener("r", first);
        manager.EmitMessage("r");
        Assert.Single(first.Routes);
        Assert.Equal(2, second.Routes.Count);

        // RemoveListenerAll drops second from every route.
        manager.RemoveListenerAll(second);
        manager.EmitMessage("r");
        Assert.Equal(2, second.Routes.Count);
    }

    [Fact]
    public void CsvRowsKeepQuotedCommasAndQuotes()
    {
        var reader = new CSVReader();
        // The header row gives the keys. A quoted field keeps its comma and turns doubled quotes
        // into one, the trailing line break adds no row, and B's empty value reads as "".
        reader.LoadCSVFile("Key,Value\r\nA,\"x, \"\"y\"\"\"\r\nB,\r\n");
        Assert.Equal(2, reader.GetRowCount());
        Assert.Equal("x, \"y\"", reader.GetRow(0)["Value"]);
        Assert.Equal("", reader.GetRow(1)["Value"]);
        reader.LoadCSVFile("");
        Assert.Equal(0, reader.GetRowCount());
    }

    [Fact]
    public void DayIntervalsCountMidnightsInTheGivenZone()
    {
        // The unspecified DateTime is read as UTC, in milliseconds, as the DateTimeOffset check
        // confirms.
        long utc1530 = Utils.DateTimeToTimestamp(new System.DateTime(2026, 1, 1, 15, 30, 0));
        Assert.Equal(new System.DateTimeOffset(2026, 1, 1, 15, 30, 0, System.TimeSpan.Zero).ToUnixTimeMilliseconds(), utc1530);
        long twoHoursLater = utc1530 + 2 * 3600 * 1000L;
        // At offset 8 the times are 23:30 and 01:30 local, one midnight apart. At offset 0 they
        // are 15:30 and 17:30, on the same day.
        Assert.Equal(1, Utils.GetDaysInterval(twoHoursLater, utc1530, 8));
        Assert.Equal(0, Utils.GetDaysInterval(twoHoursLater, utc1530, 0));
        Assert.True(Utils.GetDaysInterval(utc1530, 0, 8) > 0);
        // Under an hour the hour field is dropped: 3665 s → 01:01:05, 125 s → 02:05.
        Assert.Equal("01:01:05", Utils.GetTime(3665));
        Assert.Equal("02:05", Utils.GetTime(125));
    }
}
