/*
 * Pause panel in which "goon" and "close" both play the button sound, restore Time.timeScale to 1
 * and destroy the dialog through DialogManager.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 战斗中设置面板
/// </summary>
public class SettingDialog : BaseDialog
{
    void Start()
    {
        
    }
    
    void Update()
    {
        
    }

    public void ButtonClick(string parameter)
    {
        GameFunction.PlayButtonSound();
        switch (parameter)
        {
            case "goon":            // 继续战斗
                Time.timeScale = 1.0f;
                DialogManager.Instance.DestroyDialog(this);
                break;
            case "close":
            {
                Time.timeScale = 1.0f;
                DialogManager.Instance.DestroyDialog(this);
            }
                break;
        }
    }
    
}
