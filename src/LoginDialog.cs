/*
 * Sends the login button to the home scene once the tutorial is finished, otherwise to the
 * tutorial, then closes this dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoginDialog : BaseDialog
{

	void Start()
	{

    }


    void Update()
    {
        
    }

    public void ButtonClick()
    {
        if (UserModel.Instance.mIsFinishTutorial)
        {
            GameFunction.EnterHomeScene();
        }
        else
        {
            GameFunction.EnterTutorialScene();
        }

        DialogManager.Instance.DestroyDialog(this, false);
    }
}
