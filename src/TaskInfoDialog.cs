/*
 * Shows one task's stages and lets the player pick an unlocked stage to start. Start turns the
 * stored progress into mFinishIndex, the highest selectable stage. UpdateButtonStatus paints each
 * stage marker from that value and the selection. "ok" closes this dialog and the
 * UI/Task/TaskDialog if it is open, records the current task and stage, and enters the task scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TaskInfoDialog : BaseDialog
{
    public TaskItemCtrl mTaskItemCtrl;
    public Image[] mSelectStatus;

    int mFinishIndex;

    int mSelectIndex;
    // Start is called before the first frame update

    string mTaskId;
    void Start()
    {
        mTaskId = (string)GetParameter("TaskIID");
        if (UserModel.Instance.mTasks.ContainsKey(mTaskId))
        {
            // Stored progress is the next stage index. When it equals the number of child tasks
            // (for example 3 of 3), it is stepped back to 2 so the last stage stays selectable.
            mFinishIndex = UserModel.Instance.mTasks[mTaskId];
            Static_Task_t task = StaticDataInterface.Tasks.GetTaskDatasByID(mTaskId);
            List<string> list = new List<string>();
            Utils.ParseStrings(task.ChildTask, ref list, ';');
            if (mFinishIndex >= list.Count)
                mFinishIndex--;
        }
        else
        {
            // -1 marks a task with no progress: no stage can be picked and "ok" is refused.
            mFinishIndex = -1;
        }
        mSelectIndex = mFinishIndex;
        UpdateButtonStatus();


        mTaskItemCtrl.InitItem(mTaskId);
    }

    // Update is called once per frame
    void Update()
    {

    }

    void UpdateButtonStatus()
    {
        for (int i = 0; i < mSelectStatus.Length; ++i)
        {
            if (i <= mFinishIndex)
            {
                UnityHelper.UpdateSprite(Constant.res_task_path + "stage_1", mSelectStatus[i]);
            }
            else
            {
                UnityHelper.UpdateSprite(Constant.res_task_path + "stage_3", mSelectStatus[i]);
            }
        }
        // The selected stage's marker overrides its unlocked or locked sprite, and the check skips
        // this when nothing is selected.
        if (mSelectIndex >= 0)
            UnityHelper.UpdateSprite(Constant.res_task_path + "stage_2", mSelectStatus[mSelectIndex]);
    }

    public void ButtonSelectIndex(int index)
    {
        // Only stages up to mFinishIndex can be picked. For example, with mFinishIndex 1 only
        // stages 0 and 1 are allowed.
        if (index > mFinishIndex)
        {
            DialogManager.Instance.AddTipDialog("请先完成前置的悬赏");
            return;
        }
        mSelectIndex = index;
        UpdateButtonStatus();
    }

    public void ButtonClick(string parameter)
    {
        if (parameter == "close")
        {
            DialogManager.Instance.DestroyDialog(this, false);
            return;
        }

        if (parameter == "cancle")
        {
            DialogManager.Instance.DestroyDialog(this, false);
            return;
        }

        if (parameter == "ok")
        {
            if (mFinishIndex < 0)
            {
                DialogManager.Instance.AddTipDialog("请先完成前置的悬赏");
                return;
            }
            string dialogPath = "UI/Task/TaskDialog";
            if (DialogManager.Instance.IsDialogExist(dialogPath))
                DialogManager.Instance.DestroyDialog(dialogPath, false);


            DialogManager.Instance.DestroyDialog(this, false);
            //开始悬赏
            UserModel.Instance.UpdateCurTask(mTaskId, mSelectIndex);
            GameFunction.EnterTaskScene(mTaskId, mSelectIndex);
        }
    }
}
