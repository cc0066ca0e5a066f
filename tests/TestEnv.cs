using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Gives each test a fresh engine, an empty PlayerPrefs folder and fresh game singletons.
/// </summary>
public static class TestEnv
{
    public static readonly string RepoRoot = FindRoot();

    static string FindRoot()
    {
        string dir = AppDomain.CurrentDomain.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "Game.csproj")))
        {
            dir = Path.GetDirectoryName(dir);
        }
        return dir;
    }

    /// <summary>resources: a folder under tests/Data, or null for the game's src/Resources.</summary>
    public static void Fresh(string resources = null)
    {
        string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(prefs);
        Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS_DIR", prefs);
        Environment.SetEnvironmentVariable("UNITY_RESOURCES_DIR",
            resources == null ? Path.Combine(RepoRoot, "src", "Resources") : Path.Combine(RepoRoot, "tests", "Data", resources));
        EngineLoop.Reset();
        foreach (Type type in new[] { typeof(ResourceManager), typeof(MessageManager), typeof(SchedulerManager), typeof(UserModel), typeof(GameModel) })
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public))
            {
                if (field.FieldType == type)
                {
                    field.SetValue(null, null);
                }
            }
        }
        UserModel.IsModelInited = false;
    }

    /// <summary>What run writes to the log (stderr, where Debug writes).</summary>
    public static string Logged(Action run)
    {
        var log = new StringWriter();
        TextWriter stderr = Console.Error;
        Console.SetError(log);
        try
        {
            run();
        }
        finally
        {
            Console.SetError(stderr);
        }
        return log.ToString();
    }
}

/// <summary>Records the messages it is sent.</summary>
public class MessageLog : IMessageHandler
{
    public readonly System.Collections.Generic.List<string> Routes = new System.Collections.Generic.List<string>();
    public string Name = "";

    public void MessageCallbackHandler(string route, object msg)
    {
        Routes.Add(Name + route);
    }
}

/// <summary>Starts the game as the host does: the StartScene scene, then Unity's runtime initializers.</summary>
public static class GameRun
{
    public static void Start(string scene = "StartScene")
    {
        Scenes.Register();
        EngineLoop.LoadSceneNow(scene);
        EngineLoop.RunRuntimeInitializers(typeof(StartScene).Assembly);
    }

    /// <summary>A fresh start up to the login dialog.</summary>
    public static void Login()
    {
        TestEnv.Fresh();
        Start();
        Assert.True(StepUntil(() => Find<LoginDialog>() != null));
    }

    /// <summary>Starts the game again on the same saves, up to the login dialog.</summary>
    public static void Restart()
    {
        string prefs = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS_DIR");
        TestEnv.Fresh();
        Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS_DIR", prefs);
        Start();
        Assert.True(StepUntil(() => Find<LoginDialog>() != null));
    }

    /// <summary>Starts the game to the login dialog, then enters a scene as the game does.</summary>
    public static SydaVan.BattleContext Enter(System.Action enter)
    {
        Login();
        enter();
        Assert.True(StepUntil(() => Find<GameUiController>() != null && SydaVan.BattleContext.Instance.mPlayerUnit != null, 10));
        StepUntil(() => false, 2);
        return SydaVan.BattleContext.Instance;
    }

    /// <summary>Steps 1/60 s frames until done() holds; false if it does not within the limit.</summary>
    public static bool StepUntil(System.Func<bool> done, int maxFrames = 600)
    {
        for (int i = 0; i < maxFrames && !done(); i++)
        {
            EngineLoop.Step(TestUnits.Frame);
        }
        return done();
    }

    public static T Find<T>() where T : UnityEngine.Component
    {
        foreach (GameObject root in EngineLoop.RootObjects)
        {
            T found = root.GetComponentInChildren<T>();
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }
}

/// <summary>Units built as GameUnitView builds them, and time passing at 60 frames a second.</summary>
public static class TestUnits
{
    public const float Frame = 1 / 60f;

    /// <summary>A unit over a model with an Animator and AnimationConfig (radius 0.5).</summary>
    public static SydaVan.UnitEntity Make(SydaVan.UnitDataObject data, SydaVan.GroupType group, float x, float y = 0)
    {
        var go = new GameObject("Unit");
        go.transform.position = new Vector3(x, y, 0);
        var model = new GameObject("Model");
        model.transform.SetParent(go.transform);
        model.AddComponent<Animator>();
        model.AddComponent<SydaVan.AnimationConfig>();
        go.AddComponent<CircleCollider2D>();
        go.AddComponent<Rigidbody2D>();
        var view = go.AddComponent<SydaVan.GameUnitView>();
        view.mUnitData = data;
        view.mGroupType = group;
        EngineLoop.Step(Frame);
        return view.mUnitEntity;
    }

    public static void Steps(float seconds)
    {
        for (float t = 0; t < seconds; t += Frame)
        {
            EngineLoop.Step(Frame);
        }
    }
}
