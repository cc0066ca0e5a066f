/*
 * A click pauses the game by setting Time.timeScale to 0 and opens the settings dialog.
 */
using UnityEngine;

/// <summary>
/// 战斗中的设置按钮：暂停并打开设置面板，面板的继续和关闭恢复时间
/// </summary>
public class BattleSettingCtrl : MonoBehaviour
{
    public void ButtonClick()
    {
        GameFunction.PlayButtonSound();
        Time.timeScale = 0;
        DialogManager.Instance.CreateDialog("UI/Setting/SettingDialog");
    }
}
