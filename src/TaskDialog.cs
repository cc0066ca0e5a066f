/*
 * Lists the main tasks. Start clones the item template once per task under the scroll root,
 * numbers the items from 1 and gives each one the UpdateSelectItem callback, which passes a chosen
 * id to the ShowSelect of every created item. The "close" button destroys the dialog.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 悬赏列表：全部主线任务，点击打开悬赏详情
/// </summary>
public class TaskDialog : BaseDialog
{
    public GameObject mTaskItem;
    public Transform mScrollRoot;

    List<TaskItemCtrl> mTaskItems = new List<TaskItemCtrl>();

    void Start()
    {
        var tasks = StaticDataInterface.Tasks.GetMainTasks();
        for (int i = 0; i < tasks.Count; i++)
        {
            GameObject newItem = GameObject.Instantiate(mTaskItem);
            newItem.transform.SetParent(mScrollRoot);
            // SetParent keeps the world scale, so under a scaled parent the clone's local scale
            // changes; this puts it back to 1.
            newItem.transform.localScale = Vector3.one;
            TaskItemCtrl ctrl = newItem.GetComponent<TaskItemCtrl>();
            ctrl.InitItem(tasks[i].ID, UpdateSelectItem);
            ctrl.ShowIndex(i + 1);
            mTaskItems.Add(ctrl);
        }
    }

    void UpdateSelectItem(string id)
    {
        foreach (var item in mTaskItems)
        {
            item.ShowSelect(id);
        }
    }

    public void ButtonClick(string parameter)
    {
        if (parameter == "close")
        {
            DialogManager.Instance.DestroyDialog(this, false);
        }
    }
}
