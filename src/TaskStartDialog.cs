using UnityEngine;

public class TaskStartDialog : BaseDialog
{
    public TaskItemCtrl mTaskCtrl;
    // Start is called before the first frame update
    void Start()
    {
        mTaskCtrl.InitItem(UserModel.Instance.mCurTaskId);
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void ButtonClick(string parameter)
    {
        DialogManager.Instance.DestroyDialog(this, false);
        if(parameter == "OK")
        {
            GameFunction.EnterTaskScene(UserModel.Instance.mCurTaskId,
                UserModel.Instance.mCurTaskIndex);
        }
        else if(parameter == "Cancle")
        {

        }
    }
}
