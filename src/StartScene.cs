/*
 * Boots the game. A play session that starts in any other scene is redirected to the start scene.
 * There, a one-time coroutine sets the language and loads static data and preloaded resources
 * while driving the loading bar. It then initializes the user model and timers and opens the login
 * dialog. The object survives later scene loads, so the coroutine keeps running.
 */
using System.Collections;
using System.Collections.Generic;
using SydaVan;
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartScene : MonoBehaviour
{
    
    /// <summary>
    /// Runs once automatically at startup, after the first scene has loaded. "StartScene" and
    /// "TestScene" are left as they are, and any other scene is replaced by "StartScene".
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    static void Initialize()
    {
        string startSceneName = "StartScene";
        Scene curScene = SceneManager.GetActiveScene();
        if (curScene.name.Equals(startSceneName) || curScene.name == "TestScene")
        {
            return;
        }
        SceneManager.LoadScene(startSceneName);
    }

    private void Start()
    {
        DontDestroyOnLoad(this);
        LoadingComponent.Instance.Show(false);
        StartCoroutine(StartInit());
    }

    IEnumerator StartInit()
    {
        CheckLanguage();
        //这里停一帧是因为刚进游戏会卡主进程一段时间  导致loading动画变快
        yield return new WaitForSeconds(0.01f);
        //初始化静态数据
        StaticDataInterface.PreInit();
        //预加载资源
        yield return StartCoroutine(PreloadRes());
        StaticDataInterface.Init();
        LoadingComponent.Instance.SetProgress(1);

        yield return null;
        // UserModel.Instance is first touched here. On a first run it builds its defaults from
        // StaticDataInterface.Configs, so this stays after the static data setup above.
        UserModel.Instance.Init();
        ReflashDataManager.Instance.Init();
        WorldTimeManager.Instance.StartRefreshTime();
        //进入游戏
        EntryGame();
    }

    void CheckLanguage()
    {
        //这里是获取的操作系统的语言设置，真机测试使用这个
        Debug.Log("当前设备语言： " + Application.systemLanguage.ToString());

        // 优先使用本地保存的语言
        string lan = PlayerPrefsEx.GetString(Constant.KEY_VERSION_LANGUARE);
        // A saved language always wins over the device setting.
        if (!string.IsNullOrEmpty(lan))
        {
            Config.VERSION_LANGUARE = lan;
            return;
        }
        // Chinese and simplified Chinese map to "ZH", traditional Chinese to "TW", and every other
        // language to "EN".
        if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified)
        {
            Config.VERSION_LANGUARE = "ZH";
        }
        else if (Application.systemLanguage == SystemLanguage.ChineseTraditional)
        {
            Config.VERSION_LANGUARE = "TW";
        }
        else
        {
            Config.VERSION_LANGUARE = "EN";
        }
    }

    IEnumerator PreloadRes()
    {
        List<string> preloadDirIncludes = new List<string>()
        {
            ""
        };
        Dictionary<string, System.Type> resTypes = new Dictionary<string, System.Type>()
        {
            {"Data/Skill/", typeof(SkillDataObject)},
            {"Data/Buff/", typeof(BuffDataObject)},
            {"Data/Unit/", typeof(UnitDataObject)}
        };
        ResourceManager.Instance.Init(preloadDirIncludes, resTypes);
        yield return StartCoroutine(ResourceManager.Instance.LoadAllResource("", (finishCount,totalCount)=>{
            float progress = 0;
            if(totalCount == 0)
            {
                progress = 1;
            }
            else
            {
                progress = finishCount * 1f / totalCount;
            }
            // Preloading fills the first 60% of the bar: 30 of 60 loaded gives 0.5 × 0.6 = 0.3,
            // and with nothing to load it goes straight to 0.6. The bar reaches 1 once static data
            // is initialized.
            progress *= 0.6f;
            LoadingComponent.Instance.SetProgress(progress);
        }));
        Debug.Log("资源加载完成");
    }

    void EntryGame()
    {
        LoadingComponent.Instance.Hide();
        TransitionScene.Instance.DoFadeOut();
        //打开登录界面 
        DialogManager.Instance.CreateDialog("UI/Login/LoginDialog",null, null);
    }
}
