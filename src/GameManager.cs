/*
 * Runs a battle scene from start to result. Awake sets the difficulty, and for adventures the time
 * limit, from the config of the current battle. Start subscribes to BattleContext's clear and
 * death events, and Update counts the time limit down in whole seconds. Whichever of enemy clear,
 * player loss or timeout comes first opens the result dialog exactly once.
 */
using System.Collections.Generic;
using SydaVan;
using UnityEngine;

/// <summary>
/// 战斗场景管理：难度、副本倒计时，战斗结束时打开结算界面
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager Instance;

    /// <summary>
    /// 副本剩余时间（秒）
    /// </summary>
    public int mCountDownTime;
    public int mDifficultLevel = 1;
    public float mDifficultLevelCoefficient = 1;

    /// <summary>
    /// 玩家单位，与BattleContext的是同一个
    /// </summary>
    public UnitEntity mPlayerUnit => BattleContext.Instance != null ? BattleContext.Instance.mPlayerUnit : null;

    private bool mIsGameOver;
    private bool mIsCountDown;
    private float mSecondTime;

    /// <summary>
    /// 难度在Awake里设置，单位在Start里按难度计算属性
    /// </summary>
    private void Awake()
    {
        Instance = this;
        if (GameModel.Instance.mEnterSceneType == BattleSceneType.Adventure)
        {
            var adventure = StaticDataInterface.Adventure.GetAdventureData(GameModel.Instance.mTaskID, GameModel.Instance.mTaskIndex);
            if (adventure != null)
            {
                mDifficultLevel = adventure.DifficultLevel;
                mDifficultLevelCoefficient = adventure.DifficultLevelCoefficient;
                mCountDownTime = adventure.CountDownTime;
                // A CountDownTime of 0 or less means no time limit, so Update never counts down.
                mIsCountDown = mCountDownTime > 0;
            }
        }
        else if (GameModel.Instance.mEnterSceneType == BattleSceneType.Task)
        {
            var task = StaticDataInterface.Tasks.GetTaskDatasByID(GameModel.Instance.mTaskID);
            if (task != null)
            {
                mDifficultLevel = task.DifficultLevel;
            }
        }
    }

    private void Start()
    {
        // Both a cleared own team and the player's death count as a loss.
        BattleContext.Instance.OnEnemyClear += OnEnemyClear;
        BattleContext.Instance.OnSelfClear += OnPlayerLost;
        BattleContext.Instance.OnPlayerDead += OnPlayerLost;
    }

    private void Update()
    {
        if (!mIsCountDown || mIsGameOver)
        {
            return;
        }
        // Time builds up across frames and at most one second is taken per frame, with the rest
        // carried: frames of 0.4s give 0.4, 0.8, 1.2, then one tick with 0.2 kept.
        mSecondTime += Time.deltaTime;
        if (mSecondTime < 1)
        {
            return;
        }
        mSecondTime -= 1;
        mCountDownTime--;
        if (mCountDownTime <= 0)
        {
            // Running out of time counts as a loss.
            GameOver(true);
        }
    }

    private void OnDestroy()
    {
        // Handlers are removed so that BattleContext does not call into a destroyed object.
        if (BattleContext.Instance != null)
        {
            BattleContext.Instance.OnEnemyClear -= OnEnemyClear;
            BattleContext.Instance.OnSelfClear -= OnPlayerLost;
            BattleContext.Instance.OnPlayerDead -= OnPlayerLost;
        }
        // Instance is cleared only if it still refers to this object.
        if (Instance == this)
        {
            Instance = null;
        }
    }

    private void OnEnemyClear()
    {
        GameOver(false);
    }

    private void OnPlayerLost()
    {
        GameOver(true);
    }

    /// <summary>
    /// 战斗结束，打开结算界面
    /// </summary>
    private void GameOver(bool isLost)
    {
        // The flag lets only the first end event through; scenes of type None, such as home, never
        // show a result.
        if (mIsGameOver || GameModel.Instance.mEnterSceneType == BattleSceneType.None)
        {
            return;
        }
        mIsGameOver = true;
        BattleContext.Instance.mGameStatus = BattleStatus.GameOver;
        var args = new Dictionary<string, object>();
        // "GameStatus" carries isLost, so true means the player lost.
        args.Add("GameStatus", isLost);
        DialogManager.Instance.CreateDialog("UI/GameOver/GameOverDialog", args);
    }
}
