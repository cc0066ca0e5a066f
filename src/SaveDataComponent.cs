/*
 * Saves user and game data every 60 seconds through the shared scheduler and whenever the app
 * loses focus, and broadcasts a save message for other listeners. Nothing is saved until the user
 * model is initialized.
 */
using UnityEngine;
public class SaveDataComponent : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        DontDestroyOnLoad(gameObject);

        SchedulerManager.Instance.Scheduler(SaveGameData, 60f);
    }

    void OnDestroy()
    {
        SchedulerManager.Instance.RemoveScheduler(SaveGameData);
    }

    private void SaveGameData()
    {
        // 检查
        if (!UserModel.IsModelInited)
        {
            return;
        }
        UserModel.Instance.CheckSaveData();
        GameModel.Instance.CheckSaveData();
        // 消息数据存储
        MessageManager.GetInstance().EmitMessage(Constant.MSG_SAVE_DATA, null);
    }

    /// <summary>
    /// Losing focus also flushes PlayerPrefsEx, so data is written right after it is checked.
    /// </summary>
    private void OnApplicationFocus(bool isFocus)
    {
        if (!isFocus)
        {
            SaveGameData();
            PlayerPrefsEx.Save();
        }
    }
}
