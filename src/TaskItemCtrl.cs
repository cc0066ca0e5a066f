/*
 * Fills one task card from the task table and the player's progress: name, difficulty stars,
 * reward gold and icon, plus either a finished marker or the gold reward. ButtonClick forwards the
 * task id to the optional callback and then opens TaskInfoDialog with the id and progress.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TaskItemCtrl : MonoBehaviour
{
    public Image mIcon;
    public Text mName;
    public Text mGold;
    public Image mIndex;

    public GameObject mFinishRoot;
    public GameObject mGoldRoot;

    public RectTransform mStarRoot;
    public Image[] mStars;

    string mTaskID;
    int mTaskLevel;

    System.Action<string> mAction;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void InitItem(string taskId, System.Action<string> callBack = null)
    {
        Static_Task_t commonTaskData = StaticDataInterface.Tasks.GetTaskDatasByID(taskId);
        List<string> taskList = new List<string>();
        Utils.ParseStrings(commonTaskData.ChildTask, ref taskList, ';');
        mAction = callBack;
        mName.text = commonTaskData.Name;
        //难度
        int starCount = 0;
        for (int i = 0; i < mStars.Length; ++i)
        {
            // Shows one star per difficulty level, up to the number of star images. The root is
            // sized at 46 units per shown star, so difficulty 3 gives a width of 138.
            mStars[i].gameObject.SetActive(i < commonTaskData.DifficultLevel);
            if (mStars[i].gameObject.activeSelf)
                starCount++;
        }
        mStarRoot.sizeDelta = new Vector2(46 * starCount, mStarRoot.sizeDelta.y);

        mGold.text = commonTaskData.RewardGold.ToString();

        UnityHelper.UpdateSprite(Constant.res_task_path + commonTaskData.Icon, mIcon);

        mTaskID = taskId;
        if (UserModel.Instance.mTasks.ContainsKey(taskId))
        {
            mTaskLevel = UserModel.Instance.mTasks[taskId];
            // Progress at or past the number of child tasks marks the task finished and hides the
            // reward. A task with no entry counts as progress 0.
            if (mTaskLevel >= taskList.Count)
            {
                mFinishRoot.SetActive(true);
                mGoldRoot.SetActive(false);
            }
            else
            {
                mGoldRoot.SetActive(true);
                mFinishRoot.SetActive(false);
            }
        }
        else
        {
            mTaskLevel = 0;
            mGoldRoot.SetActive(true);
            mFinishRoot.SetActive(false);
        }
    }

    public void ShowIndex(int index)
    {
        // Loads the sprite named txt_ plus the index, so 2 loads txt_2 under the task resource
        // path.
        UnityHelper.UpdateSprite(Constant.res_task_path + "txt_" + index, mIndex);
    }

    public void ShowSelect(string taskID)
    {

    }

    public void ButtonClick()
    {
        // Cards set up without a callback do nothing on click, so they never open the detail
        // dialog.
        if (mAction == null)
        {
            return;
        }

        mAction?.Invoke(mTaskID);
        //显示悬赏详细信息
        Dictionary<string, object> args = new Dictionary<string, object>();
        // TaskInfoDialog reads the id under the key "TaskIID".
        args.Add("TaskIID", mTaskID);
        args.Add("TaskILevel", mTaskLevel);
        DialogManager.Instance.CreateDialog("UI/Task/TaskInfoDialog", args, null);
    }
}
