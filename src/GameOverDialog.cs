/*
 * Shows the post-battle result screen and grants its rewards. Start picks the win or lose path,
 * and the mode stored in GameModel picks the panel. A task win records the run time, adds skill
 * books and gold, and advances the task. An adventure win adds stage rewards and animates them. A
 * tutorial win marks the tutorial done. ButtonClick closes the dialog and enters the chosen scene.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GameOverDialog : BaseDialog
{
    public GameObject mWinTaskRoot;
    public GameObject mLoseTaskRoot;
    public GameObject mWinAdventureRoot;
    public GameObject mLoseAdventureRoot;
    public GameObject mWinTutorialRoot;
    public GameObject mLoseTutorialRoot;

    public GameObject mHomeButton;
    public GameObject mNextLevelButton;

    public Text mCurCostTime;
    public Text mMinCostTime;

    public Text mAddGold;
    public Text mAddBookCount;

    public Text mTaskName;
    public Image mTaskIndex;
    public Image mTaskIcon;

    public Image mAdventureReward0;
    public Image mAdventureReward1;
    public Image mAdventureReward2;

    public Text mAdventureRewardGold;
    public Text mAdventureRewardBook;
    public Text mAdventureName;

    public Sprite[] mAdventureSprites;

    string mEnterSceneId;
    string mTaskId;

    void Start()
    {
        var status = GetParameter("GameStatus");
        // A true status takes the lose path, and false takes the win path.
        if ((bool)status)
        {
            GameLose();
        }
        else
        {
            GameWin();
        }
    }

    void Update()
    {
        
    }



    void GameWin()
    {
        switch (GameModel.Instance.mEnterSceneType)
        {
            case BattleSceneType.Task:
                InitWinTask();
                break;
            case BattleSceneType.Tutorial:
                InitWinTutor();
                break;
            case BattleSceneType.Adventure:
                InitWinAdventure();
                break;
            default:
                break;
        }

        // Only the win path clears the entered mode; after a loss it is kept.
        GameModel.Instance.mEnterSceneType = BattleSceneType.None;
    }

    void GameLose()
    {
        switch (GameModel.Instance.mEnterSceneType)
        {
            case BattleSceneType.Task:
                InitLoseTask();
                break;
            case BattleSceneType.Tutorial:
                InitLoseTutor();
                break;
            case BattleSceneType.Adventure:
                InitLoseAdventure();
                break;
            default:
                break;
        }
    }

    void InitWinTask()
    {
        mWinTaskRoot.SetActive(true);
        mHomeButton.SetActive(true);

        mTaskId = GameModel.Instance.mTaskID;
        var taskIndex = GameModel.Instance.mTaskIndex;



        Static_Task_t curData = StaticDataInterface.Tasks.GetTaskDatasByID(mTaskId);

        UnityHelper.UpdateSprite(Constant.res_task_path + curData.Icon, mTaskIcon);
        mTaskIcon.SetNativeSize();

        // Stage images are named by one-based index, so index 0 loads "txt_1".
        UnityHelper.UpdateSprite(Constant.res_task_path + "txt_" + (taskIndex + 1), mTaskIndex);
        mTaskIndex.SetNativeSize();


        mTaskName.text = curData.Name;
        // The time elapsed since the stored start timestamp is divided by 1000 before it is
        // formatted and stored.
        long costTime = (Utils.TimestampNow() - GameUiController.Instance.mStartTaskTime) / 1000;
        mCurCostTime.text = Utils.GetTime(costTime);
        // This run is recorded before the minimum is read, so the best time shown is read after
        // this run is stored.
        GameModel.Instance.UpdateTaskInfo(mTaskId, taskIndex, costTime);
        var minTime = GameFunction.GetTaskCostTime(mTaskId, taskIndex);
        mMinCostTime.text = Utils.GetTime(minTime);

        mAddBookCount.text = GameUiController.Instance.mSelfPlayerCtrl.mAddBookCount.ToString();
        UserModel.Instance.mSkillBookCount += GameUiController.Instance.mSelfPlayerCtrl.mAddBookCount;

        // The next child stage decides the reward. If there is none, the whole task is complete
        // and GetTaskReward grants the task's own gold, experience and unlock. Otherwise the gold
        // and experience listed on the next stage are granted, and the next-level button leads to
        // it.
        Static_Task_t taskData = GameFunction.GetChildTask(mTaskId, taskIndex + 1);
        // The current task advances to index + 1 whether or not that stage exists.
        UserModel.Instance.UpdateCurTask(mTaskId, taskIndex + 1);

        if (taskData == null)
        {
            mNextLevelButton.SetActive(false);
            GetTaskReward(mTaskId);
            return;
        }
        
        mEnterSceneId = taskData.SceneName;
        mNextLevelButton.SetActive(true);
        UserModel.Instance.mGold += taskData.RewardGold;
        UserModel.Instance.UpdatePlayerExp(taskData.RewardExp);
        mAddGold.text = taskData.RewardGold.ToString();
    }

    void InitWinAdventure()
    {
        mWinAdventureRoot.SetActive(true);
        var adventureId = GameModel.Instance.mTaskID;
        var difficultLevel = GameModel.Instance.mTaskIndex;

        UserModel.Instance.UpdateAdvantureTimes(adventureId, difficultLevel);

        GetAdventureReward(adventureId, difficultLevel);

        Static_Adventure_t stage = StaticDataInterface.Adventure.GetAdventureData(adventureId, difficultLevel);
        mAdventureName.text = stage.Name;
        // Difficulty is used one-based here: difficulty 1 picks mAdventureSprites[0].
        mAdventureReward0.sprite = mAdventureSprites[difficultLevel - 1];
        mAdventureReward2.sprite = mAdventureSprites[difficultLevel - 1];
        mAdventureRewardGold.text = stage.RewardGold.ToString();
        mAdventureRewardBook.text = stage.RewardSkillBookCount.ToString();

        // After a 0.5 s pause, the middle and then the right reward image stretch to full height,
        // 0.5 s each, ending about 1.5 s in.
        Sequence mySequence = DOTween.Sequence();
        mySequence.AppendInterval(0.5f);
        mySequence.Append(mAdventureReward1.transform.DOScaleY(1, 0.5f).SetEase(Ease.Linear));
        mySequence.Append(mAdventureReward2.transform.DOScaleY(1, 0.5f).SetEase(Ease.Linear));
    }

    void InitWinTutor()
    {
        // LoginDialog reads this flag to send later logins to the home scene instead of the
        // tutorial.
        UserModel.Instance.mIsFinishTutorial = true;
        mWinTutorialRoot.SetActive(true);
    }

    void InitLoseTask()
    {
        mLoseTaskRoot.SetActive(true);
    }

    void InitLoseAdventure()
    {
        mLoseAdventureRoot.SetActive(true);
    }


    void InitLoseTutor()
    {
        mLoseTutorialRoot.SetActive(true);
    }

    void GetTaskReward(string taskId)
    {


        Static_Task_t curData = StaticDataInterface.Tasks.GetTaskDatasByID(taskId);

        UserModel.Instance.mGold += curData.RewardGold;
        mAddGold.text = curData.RewardGold.ToString();
        UserModel.Instance.UpdatePlayerExp(curData.RewardExp);

        // A task that names a furniture unlocks it at level 1; otherwise
        // GameFunction.UpdateUnlockTask is called.
        if (!string.IsNullOrEmpty(curData.UnlockFurnitureID))
        {
            UserModel.Instance.UpdateFurnishings(curData.UnlockFurnitureID, 1);
        }
        else
        {
            GameFunction.UpdateUnlockTask();
        }

    }

    /// <summary>
    /// Adds the stage's experience, gold, diamonds and skill books to the user model. The gold and
    /// book counts shown on the panel come from the same stage data.
    /// </summary>
    void GetAdventureReward(string adventureId, int difficultLevel)
    {
        Static_Adventure_t stage = StaticDataInterface.Adventure.GetAdventureData(adventureId, difficultLevel);
        UserModel.Instance.UpdatePlayerExp(stage.RewardExp);
        UserModel.Instance.mGold += stage.RewardGold;
        UserModel.Instance.mDiamond += stage.RewardDiamond;
        UserModel.Instance.mSkillBookCount += stage.RewardSkillBookCount;
    }

    public void ButtonClick(string parameter)
    {
        // The dialog is destroyed before the scene change for every parameter. "homeFinishTask"
        // and "home" both go home, and "nextTask" re-enters the same task at index + 1.
        DialogManager.Instance.DestroyDialog(this, false);
        if (parameter == "homeFinishTask")
        {
            GameFunction.EnterHomeScene();
        }
        else if(parameter == "home")
        {
            GameFunction.EnterHomeScene();
        }
        else if(parameter == "replayTask")
        {
            GameFunction.EnterTaskScene(GameModel.Instance.mTaskID, GameModel.Instance.mTaskIndex);
        }
        else if (parameter == "replayAdventure")
        {
            GameFunction.EnterAdventure(GameModel.Instance.mTaskID, GameModel.Instance.mTaskIndex);
        }
        else if (parameter == "replayTutorial")
        {
            GameFunction.EnterTutorialScene();
        }
        else if (parameter == "nextTask")
        {
            GameFunction.EnterTaskScene(GameModel.Instance.mTaskID, GameModel.Instance.mTaskIndex + 1);
        }
    }
}
