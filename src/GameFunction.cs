/*
 * Static helpers shared by the game flow and by combat. Each Enter* method records the battle type
 * and ids in GameModel, then LoadScene shows the loading screen and asks SceneManager for the
 * scene. UpdateUnlockTask may store a finished task id in sFinishedTaskId; EnterHomeScene reads it
 * once to open the task result dialog, then clears it. The combat helpers put the caller's units
 * into an ExecData so that position and direction finders, and skill releases, can resolve them.
 */
using System.Collections.Generic;
using ET;
using SydaVan;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 游戏流程和战斗用的公共方法
/// </summary>
public static class GameFunction
{
    /// <summary>
    /// 交互点打开的界面
    /// </summary>
    static readonly Dictionary<GameInteractiveSwitch, string> sSwitchDialogs = new Dictionary<GameInteractiveSwitch, string>
    {
        { GameInteractiveSwitch.Home_OpenTask, "UI/Task/TaskStartDialog" },
        { GameInteractiveSwitch.Home_Task, "UI/Task/TaskDialog" },
        { GameInteractiveSwitch.Home_Skill, "UI/Skill/SkillLibraryDialog" },
        { GameInteractiveSwitch.Home_Weapon, "UI/Weapon/WeaponDialog" },
        { GameInteractiveSwitch.Home_Adventure, "UI/Adventure/AdventureDialog" }
    };

    /// <summary>
    /// 刚完成并解锁了家具的主线任务，回家园时显示结果
    /// </summary>
    static string sFinishedTaskId;

    /// <summary>
    /// The battle type is reset to None so that GameManager.GameOver ignores this scene.
    /// </summary>
    public static void EnterHomeScene()
    {
        GameModel.Instance.EnterBattleScene(BattleSceneType.None);
        LoadScene(Constant.HOME_SCENE_NAME);
        // The id is cleared after use, so the result dialog opens on only one return home.
        if (sFinishedTaskId != null)
        {
            DialogManager.Instance.CreateDialog("UI/Task/TaskResultDialog", new Dictionary<string, object> { { "TaskID", sFinishedTaskId } });
            sFinishedTaskId = null;
        }
    }

    public static void EnterTutorialScene()
    {
        GameModel.Instance.EnterBattleScene(BattleSceneType.Tutorial);
        LoadScene(Constant.TUTORIAL_SCENE_NAME);
    }

    public static void EnterTaskScene(string taskId, int childIndex)
    {
        // The level is checked before GameModel is touched, so a bad id or index only logs an
        // error and leaves the current state alone.
        Static_Task_t childTask = GetChildTask(taskId, childIndex);
        if (childTask == null)
        {
            Debug.LogError($"没有这个关卡:{taskId},{childIndex}");
            return;
        }
        GameModel.Instance.EnterBattleScene(BattleSceneType.Task, taskId, childIndex);
        LoadScene(childTask.SceneName);
    }

    public static void EnterAdventure(string adventureId, int difficultLevel)
    {
        // Adventures are looked up by id together with difficulty, so each difficulty is its own
        // row.
        Static_Adventure_t adventure = StaticDataInterface.Adventure.GetAdventureData(adventureId, difficultLevel);
        if (adventure == null)
        {
            Debug.LogError($"没有这个副本:{adventureId},{difficultLevel}");
            return;
        }
        GameModel.Instance.EnterBattleScene(BattleSceneType.Adventure, adventureId, difficultLevel);
        LoadScene(adventure.SceneName);
    }

    /// <summary>
    /// The loading screen is shown before the scene load is requested.
    /// </summary>
    static void LoadScene(string sceneName)
    {
        LoadingComponent.Instance.Show();
        SceneManager.LoadScene(sceneName);
    }

    /// <summary>
    /// 主线任务的第childIndex个子关卡，超出时为null
    /// </summary>
    public static Static_Task_t GetChildTask(string taskId, int childIndex)
    {
        Static_Task_t task = StaticDataInterface.Tasks.GetTaskDatasByID(taskId);
        if (task == null)
        {
            return null;
        }
        List<string> list = new List<string>();
        // ChildTask holds the child level ids, parsed with ';' as the separator; for "a;b", index
        // 1 looks up b and index 2 returns null.
        Utils.ParseStrings(task.ChildTask, ref list, ';');
        if (childIndex < 0 || childIndex >= list.Count)
        {
            return null;
        }
        return StaticDataInterface.Tasks.GetTaskDatasByID(list[childIndex]);
    }

    /// <summary>
    /// 关卡的最短用时（秒），没有记录时为0
    /// </summary>
    public static long GetTaskCostTime(string taskId, int childIndex)
    {
        // Linear search that returns the first matching record; a result of 0 cannot be told apart
        // from a level that has no record.
        foreach (var info in GameModel.Instance.mTaskInfos)
        {
            if (info.taskID == taskId && info.childTaskIndex == childIndex)
            {
                return info.costTime;
            }
        }
        return 0;
    }

    /// <summary>
    /// 当前主线任务完成后，解锁下一个主线任务
    /// </summary>
    public static void UpdateUnlockTask()
    {
        // 用户数据加载中不能访问UserModel.Instance
        if (!UserModel.IsModelInited)
        {
            return;
        }
        UserModel user = UserModel.Instance;
        // While mCurTaskIndex still points at an existing child level, the current main task is
        // not finished and nothing is unlocked.
        if (GetChildTask(user.mCurTaskId, user.mCurTaskIndex) != null)
        {
            return;
        }
        // The result is remembered only when the task was finished in a Task battle and the task
        // unlocks furniture.
        if (GameModel.Instance.mEnterSceneType == BattleSceneType.Task
            && !string.IsNullOrEmpty(StaticDataInterface.Tasks.GetTaskDatasByID(user.mCurTaskId).UnlockFurnitureID))
        {
            sFinishedTaskId = user.mCurTaskId;
        }
        // The first main task, in table order, that the user has no entry for becomes current at
        // child 0; if the user has all of them, nothing changes.
        foreach (Static_Task_t task in StaticDataInterface.Tasks.GetMainTasks())
        {
            if (!user.mTasks.ContainsKey(task.ID))
            {
                user.UpdateCurTask(task.ID, 0);
                return;
            }
        }
    }

    /// <summary>
    /// 家园等级：全部家具等级之和
    /// </summary>
    public static long GetHomeLevel()
    {
        // Sums the values of mFurnishings; with no furniture the level is 0.
        long level = 0;
        foreach (var item in UserModel.Instance.mFurnishings)
        {
            level += item.Value;
        }
        return level;
    }

    public static void OpenInteractiveDialog(GameInteractiveSwitch interactiveSwitch)
    {
        if (sSwitchDialogs.TryGetValue(interactiveSwitch, out string dialog))
        {
            DialogManager.Instance.CreateDialog(dialog);
            return;
        }
        // Any switch without a dialog, including the tutorial switches and None, is passed to the
        // tutorial tip.
        GameUiController.Instance.ShowTutorialTip(interactiveSwitch);
    }

    public static void PlayButtonSound()
    {
        AudioManager.Instance.PlayDefaultClickSound();
    }

    /// <summary>
    /// 点到单位边缘的距离
    /// </summary>
    public static float DistancePointToUnitBorder(Vector3 point, UnitEntity unit)
    {
        Vector3 position = unit.mPosition;
        // Only x and y are used, so height in z does not count.
        float distance = new Vector2(point.x - position.x, point.y - position.y).magnitude;
        // The unit's radius is subtracted and the result clamped at 0: a point 5 away from a unit
        // with radius 1.5 gives 3.5, and a point 1 away gives 0.
        return Mathf.Max(0, distance - unit.mUnitViewComponent.GetRaduis());
    }

    /// <summary>
    /// 相对阵营转绝对阵营：SelfTeam指攻击者所在的阵营
    /// </summary>
    public static GroupType ConverGroup(GroupType attackerGroup, GroupType affectGroup)
    {
        // For any attacker outside EnemyTeam, relative and absolute groups are the same.
        if (attackerGroup != GroupType.EnemyTeam)
        {
            return affectGroup;
        }
        // For an enemy attacker the SelfTeam and EnemyTeam bits swap: SelfTeam becomes EnemyTeam,
        // and SelfTeam|EnemyTeam stays both; any other bits are dropped.
        GroupType result = GroupType.None;
        if ((affectGroup & GroupType.SelfTeam) != 0)
        {
            result |= GroupType.EnemyTeam;
        }
        if ((affectGroup & GroupType.EnemyTeam) != 0)
        {
            result |= GroupType.SelfTeam;
        }
        return result;
    }

    public static Vector3 GetPosition(PositionFinder positionFinder, UnitEntity executor, UnitEntity target, Vector3 inputPoint)
    {
        // The executor and target fill every slot, so the finder resolves them whichever slot it
        // reads.
        return CreateExecData(executor, target, inputPoint).GetPosition(executor, positionFinder);
    }

    public static float GetDirectionRotation(DirectionFinder directionFinder, UnitEntity creator, UnitEntity target, Vector3 targetPosition)
    {
        return CreateExecData(creator, target, targetPosition).GetDirection(creator, directionFinder);
    }

    /// <summary>
    /// 单位对目标（或坐标）释放技能：返回已开始的释放动作执行器
    /// </summary>
    public static ActionExecutionEntity ReleaseSkill(UnitEntity unit, SkillAbilityEntity skill, UnitEntity target, Vector3 point)
    {
        var action = new ActionReleaseSkill(ActionExcutionReason.SkillRelease) { mSkillData = skill.mSkillData };
        action.mExcutorUnit.mSpecifyUnit = unit;
        action.mTargetUnit.mSpecifyUnit = target;
        // Input makes the skill's position come from mInputPoint in the ExecData.
        action.mPositionFinder.mPositionFinderType = PositionFinderType.Input;
        var execData = new ExecData
        {
            mSkillReleaseUnit = unit,
            mSkillAttackedUnit = target,
            mSkillAbilityEntity = skill,
            mInputPoint = point
        };
        ActionExecutionEntity execution = action.CreateExecution(execData);
        // The execution is started without waiting for it to end; the caller gets it back to send
        // combo input or to end it.
        execution.BeginExecute().Coroutine();
        return execution;
    }

    static ExecData CreateExecData(UnitEntity executor, UnitEntity target, Vector3 inputPoint)
    {
        // The executor fills every acting-unit slot and the target fills every affected-unit slot.
        return new ExecData
        {
            mBehaviorExcutorUnit = executor,
            mBehaviorInputUnit = target,
            mSkillReleaseUnit = executor,
            mSkillAttackedUnit = target,
            mBuffBindUnit = executor,
            mBuffTriggerUnit = target,
            mInputPoint = inputPoint
        };
    }
}
