/*
 * Keeps this object across scene loads and reports app focus changes to GameModel: gaining focus
 * calls UpdateOnLineTime and losing it calls UpdateOffLineTime.
 */
using UnityEngine;

public class CommonEvent : MonoBehaviour
{

    void Start()
    {
        DontDestroyOnLoad(this.gameObject);
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 游戏进入到后台/切换到前台时出发
    /// </summary>
    /// <param name="focus"></param>
    void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            // Focus gain is ignored until GameManager, GameModel and UserModel all exist; focus
            // loss needs only GameModel.
            if (GameManager.Instance == null)
            {
                return;
            }
            if (GameModel.Instance == null)
            {
                return;
            }
            if (UserModel.Instance == null)
            {
                return;
            }

            GameModel.Instance.UpdateOnLineTime();
        }
        else
        {
            if (GameModel.Instance == null)
            {
                return;
            }
            GameModel.Instance.UpdateOffLineTime();

        }
    }

}
