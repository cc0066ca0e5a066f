/*
 * Shows a task's card, its reward gold and the icon of the furniture it unlocks, taken at level 1
 * of that furniture. The dialog closes on "OK".
 */
using UnityEngine;
using UnityEngine.UI;

public class TaskResultDialog : BaseDialog
{
    public TaskItemCtrl mTaskItemCtrl;
    public Text mAddGold;
    public Image mFurnishIcon;
    // Start is called before the first frame update
    void Start()
    {
        string taskID = (string)GetParameter("TaskID");
        mTaskItemCtrl.InitItem(taskID);


        Static_Task_t taskData = StaticDataInterface.Tasks.GetTaskDatasByID(taskID);
        mAddGold.text = taskData.RewardGold.ToString();
        Static_Furniture_t furniture = StaticDataInterface.Furnitures.GetFurnitureDatasByIDAndLevel(taskData.UnlockFurnitureID, 1);
        UnityHelper.UpdateSprite(Constant.res_furnish_path + furniture.Icon, mFurnishIcon);
        // Resizes the image to the loaded sprite's pixel dimensions instead of the prefab's size.
        mFurnishIcon.SetNativeSize();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void ButtonClick(string parameter)
    {
        if(parameter == "OK")
        {
            DialogManager.Instance.DestroyDialog(this, false);
        }
    }
}
