 /*
  * Keeps string, bool and int values that last until the next MSG_DATE_REFRESH_NOTIFY message.
  * They are stored together as one serialized dictionary under REFLASH_DATA_KEY in PlayerPrefs.
  * Init loads the dictionary and subscribes to the message, and when the message arrives ResetData
  * empties memory and deletes the saved key. Every setter rewrites the whole dictionary, so values
  * survive a restart until the next refresh.
  */
 using Serialization;
using UnityEngine;

/// <summary>
/// 每日刷新的数据
/// </summary>
 public class ReflashDataManager: IMessageHandler
{
    /// <summary>
    /// 数据存储
    /// </summary>
    private SerializableDictionary<string, string> datas = new SerializableDictionary<string, string>();
    static string REFLASH_DATA_KEY = "REFLASH_DATA_KEY";

    private static ReflashDataManager instance = null;
    public static ReflashDataManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ReflashDataManager();
            }
            return instance;
        }
    }
    public void Init()
    {
        // Until Init runs, reads see an empty dictionary rather than the saved data.
        datas = PlayerPrefsEx.GetObject<SerializableDictionary<string, string>>(REFLASH_DATA_KEY);
        if (datas == null)
        {
            datas = new SerializableDictionary<string, string>();
        }
        MessageManager.GetInstance().AddListener(Constant.MSG_DATE_REFRESH_NOTIFY,this);
        //自定义的消息
        //监听午夜事件通知
        Debug.Log("初始化每日数据");
    }

    public void Deinit()
    {
        MessageManager.GetInstance().RemoveListener(Constant.MSG_DATE_REFRESH_NOTIFY, this);
    }

    public void MessageCallbackHandler(string route,object msg)
    {
        //自定义的消息
        if (route == Constant.MSG_DATE_REFRESH_NOTIFY)
        {
            //刷新逻辑
            ResetData();
        }
    }

    public void ResetData()
    {
        datas.Clear();
        // Deleting the key, rather than saving an empty dictionary, leaves nothing stored, and
        // Init reads that back as empty.
        PlayerPrefsEx.DeleteKey(REFLASH_DATA_KEY);
    }

    private void SaveData()
    {
        PlayerPrefsEx.SetObject< SerializableDictionary<string,string>>(REFLASH_DATA_KEY,datas);
    }

    public string GetString(string key)
    {
        if (datas.ContainsKey(key))
        {
            return datas[key];
        }
        return null;
    }
    public void SetString(string key,string value)
    {
        if (datas.ContainsKey(key))
        {
            datas[key] = value;
        }
        else
        {
            datas.Add(key, value);
        }
        SaveData();
    }

    public bool GetBool(string key)
    {
        // Only the stored text "1" counts as true; a missing key or any other text gives false.
        if (datas.ContainsKey(key) && datas[key] =="1")
        {
            return true;
        }
        return false;
    }

    public void SetBool(string key, bool value)
    {
        if (datas.ContainsKey(key))
        {
            datas[key] = value==true?"1":"0";
        }
        else
        {
            datas.Add(key, value == true ? "1" : "0");
        }
        SaveData();
    }

    public int GetInt(string key)
    {
        if (datas.ContainsKey(key))
        {
            // int.Parse throws FormatException if the key was last written with non-numeric text
            // through SetString.
            return int.Parse(datas[key]);
        }
        return 0;
    }

    public void SetInt(string key, int value)
    {
        if (datas.ContainsKey(key))
        {
            datas[key] = value.ToString();
        }
        else
        {
            datas.Add(key, value.ToString());
        }
        SaveData();
    }
}
