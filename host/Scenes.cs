// The scenes as Unity would hold them: one builder per scene, creating its objects and setting the
// fields a scene sets in the inspector. EngineLoop holds Awake back until a builder returns.
using System.Collections;
using System.Collections.Generic;
using SydaVan;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    public static void Register()
    {
        EngineLoop.RegisterScene("StartScene", BuildStartScene);
        EngineLoop.RegisterScene("TestScene", BuildTestScene);
        // The battle scenes are those the Task and Adventure tables name in their SceneName column.
        EngineLoop.RegisterScene(Constant.HOME_SCENE_NAME, BuildHomeScene);
        foreach (string name in new[] { Constant.TUTORIAL_SCENE_NAME, "BattleScene1", "BattleScene2", "BattleScene3", "BattleScene4" })
        {
            EngineLoop.RegisterScene(name, () => BuildBattleScene(name));
        }
    }

    // Boot scene: the persistent managers, and the UI root whose children every later scene uses.
    private static void BuildStartScene()
    {
        GameObject canvas = Ui("Canvas", null);
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<StartScene>();

        var dialogs = Ui("DialogManager", canvas.transform).AddComponent<DialogManager>();
        dialogs.UI_CANVAS = canvas.GetComponent<Canvas>();

        var loading = Ui("Loading", canvas.transform).AddComponent<LoadingComponent>();
        loading.mRootNode = Ui("Root", loading.transform);
        loading.mProgress = Ui("ProgressBar", loading.mRootNode.transform).AddComponent<ProgressBarComponent>();
        loading.mProgress.progressBarWidth = 600f;
        loading.mProgress.progressBar = Ui("Bar", loading.mProgress.transform).AddComponent<Image>();
        loading.mProgress.progressBar.rectTransform.sizeDelta = new Vector2(0f, 30f);
        loading.mProgress.percentText = Label("Percent", loading.mProgress.transform, "0%");
        loading.mTipText = Label("Tip", loading.mRootNode.transform, "");
        loading.mVersionText = Label("Version", loading.mRootNode.transform, "");

        var circle = Ui("LoadingCricle", canvas.transform).AddComponent<LoadingCricleComponent>();
        circle.rootNode = Ui("Root", circle.transform, false);
        circle.cricle = Ui("Cricle", Ui("Spinner", circle.rootNode.transform, false).transform);
        circle.cricle.AddComponent<Image>().fillAmount = 0.75f; // a radial-filled ring

        var pop = Ui("Pop", canvas.transform).AddComponent<PopComponent>();
        pop.rootNode = Ui("Root", pop.transform, false);
        pop.Animation_eject = Ui("Panel", pop.rootNode.transform).transform;
        pop.tittle = Label("Title", pop.Animation_eject, "Tip");
        pop.content = Label("Content", pop.Animation_eject, "");
        pop.textOk = Label("Text", Ui("OkButton", pop.Animation_eject).transform, "OK");
        pop.cancelBtn = Ui("CancelButton", pop.Animation_eject);
        pop.textCancel = Label("Text", pop.cancelBtn.transform, "Cancel");

        var tips = Ui("Tips", canvas.transform).AddComponent<TipComponent>();
        tips.mTipPrefab = Ui("Tip", tips.transform, false);
        tips.mTipPrefab.transform.localPosition = new Vector3(0f, 200f, 0f);
        ((RectTransform)tips.mTipPrefab.transform).sizeDelta = new Vector2(600f, 80f);
        Label("TextName", tips.mTipPrefab.transform, "");

        GameObject audio = new GameObject("AudioManager");
        audio.AddComponent<AudioManager>().mBgmAudioSource = audio.AddComponent<AudioSource>();
        new GameObject("InitializerComponent").AddComponent<InitializerComponent>();
        new GameObject("SaveDataComponent").AddComponent<SaveDataComponent>();
        new GameObject("CommonEvent").AddComponent<CommonEvent>();
        new GameObject("WorldTimeManager").AddComponent<WorldTimeManager>();
        var res = new GameObject("ResourcesLoad").AddComponent<ResourcesLoad>();
        res.mDeadEffctPrefab = Resources.Load<GameObject>("Effect/DeadEffect");
        res.mDeadAudio = Resources.Load<AudioClip>("Sound/dead");

        GameObject transition = Ui("TransitionScene", null);
        transition.AddComponent<Canvas>();
        transition.AddComponent<TransitionScene>().mMask = Ui("Mask", transition.transform).AddComponent<Image>();

        MainCamera();
    }

    // The joystick test: the player unit with its battle set-up, driven by TestScene's own joystick.
    private static void BuildTestScene()
    {
        if (!UserModel.IsModelInited)
        {
            // Started on its own: the data StartScene would have loaded, and the saved user.
            StaticDataInterface.PreInit();
            ResourceManager.Instance.Init(new List<string> { "" }, new Dictionary<string, System.Type>
            {
                { "Data/Skill/", typeof(SkillDataObject) }, { "Data/Buff/", typeof(BuffDataObject) }, { "Data/Unit/", typeof(UnitDataObject) }
            });
            IEnumerator load = ResourceManager.Instance.LoadAllResource("");
            while (load.MoveNext())
            {
            }
            StaticDataInterface.Init();
            UserModel.Instance.Init();
        }
        BattleSetUp();
        var test = Ui("Canvas", null).AddComponent<TestScene>();
        test.mJoystickRoot = Ui("JoystickRoot", test.transform);
        test.mJoystickWidget = Resources.Load<GameObject>("UI/Widget/Joystick");
        test.mPlayerCtrl = new GameObject("PlayerController").AddComponent<SelfPlayerController>();
    }

    // Tutorial and battle scenes: the battle set-up, two bandits (with an archer in BattleScene2 and
    // the boss in BattleScene3, the later stages of a task), the HUD with its damage numbers, and the
    // map parts of the tutorial and BattleScene1.
    private static void BuildBattleScene(string name)
    {
        BattleSetUp();
        Unit("Unit/Enemy_Bandit", "Bandit1", new Vector3(4f, 1f, 0f));
        Unit("Unit/Enemy_Bandit", "Bandit2", new Vector3(4f, -1f, 0f));
        if (name == "BattleScene2")
        {
            Unit("Unit/Enemy_Archer", "Archer", new Vector3(6f, 0f, 0f));
        }
        if (name == "BattleScene3")
        {
            Unit("Unit/Enemy_Boss", "Boss", new Vector3(6f, 0f, 0f));
        }
        GameObject hud = Object.Instantiate(Resources.Load<GameObject>("UI/Battle/GameUI"));
        hud.name = "GameUI";
        GameObject info = Object.Instantiate(Resources.Load<GameObject>("UI/Widget/BattleInfo"));
        info.name = "BattleInfo";
        info.transform.SetParent(hud.transform, false);
        MapObjects.Build(name, hud.GetComponent<GameUiController>());
    }

    private static void BattleSetUp()
    {
        MainCamera();
        new GameObject("BattleContext").AddComponent<BattleContext>();
        new GameObject("GameManager").AddComponent<GameManager>();
        // Unity's attack clip switches the blade of the player's prefab: a host part does that here.
        Unit("Unit/Player", "Player", Vector3.zero).transform.Find("Weapon").gameObject.AddComponent<BladeClip>();
    }

    // Home: the player and the HUD, and a spot at each piece of furniture that opens its dialog on a tap.
    private static void BuildHomeScene()
    {
        BattleSetUp();
        GameObject hud = Object.Instantiate(Resources.Load<GameObject>("UI/Battle/GameUI"));
        hud.name = "GameUI";
        var player = hud.GetComponentInChildren<SelfPlayerController>();
        Spot(Constant.FURNITURE_TASK, GameInteractiveSwitch.Home_Task, new Vector3(3f, 0f, 0f), player);
        Spot(Constant.FURNITURE_OPEN_TASK, GameInteractiveSwitch.Home_OpenTask, new Vector3(-3f, 0f, 0f), player);
        Spot(Constant.FURNITURE_WEAPON, GameInteractiveSwitch.Home_Weapon, new Vector3(0f, 3f, 0f), player);
        Spot(Constant.FURNITURE_SKILL, GameInteractiveSwitch.Home_Skill, new Vector3(0f, -3f, 0f), player);
        Spot("Adventure", GameInteractiveSwitch.Home_Adventure, new Vector3(3f, 3f, 0f), player);
    }

    private static void Spot(string name, GameInteractiveSwitch kind, Vector3 position, SelfPlayerController player)
    {
        var spot = new GameObject(name) { transform = { position = position } };
        spot.AddComponent<CircleCollider2D>().isTrigger = true;
        var ctrl = spot.AddComponent<InteractiveSwitchCtrl>();
        ctrl.mSwitch = kind;
        ctrl.mSelfPlayerCtrl = player;
    }

    private static GameObject Unit(string prefab, string name, Vector3 position)
    {
        GameObject unit = Object.Instantiate(Resources.Load<GameObject>(prefab));
        unit.name = name;
        unit.transform.position = position;
        return unit;
    }

    private static void MainCamera()
    {
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
    }

    private static GameObject Ui(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name);
        go.AddComponent<RectTransform>();
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    private static Text Label(string name, Transform parent, string text)
    {
        Text label = Ui(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }
}

// What the player's attack clip does to its blade (the "Weapon"-tagged trigger of Unit/Player): on
// while an attack state plays.
public class BladeClip : MonoBehaviour
{
    private void Update()
    {
        string state = transform.parent.GetComponentInChildren<Animator>().stateName;
        GetComponent<Collider2D>().enabled = state != null && state.Contains("Attack");
    }
}
