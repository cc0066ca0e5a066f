/*
 * Key-value game settings, read from "CSV/Config.csv" into a dictionary keyed by each row's Key.
 * Every typed getter goes through GetDataById, which gives an empty string for an unknown key. A
 * missing setting therefore reads as 0 or as an empty list.
 */
using System.Collections.Generic;
using UnityEngine;

public class StaticConfig
{
    /// <summary>
    /// 全部的配置
    /// </summary>
    private Dictionary<string, Static_Config_t> mDatas = new Dictionary<string, Static_Config_t>();
    
    public StaticConfig()
    {
        
    }
    
    public bool Init()
    {
        CSVReader reader = new CSVReader();
        string filename = "Config.csv";
        string content = ResourceManager.Instance.LoadResourceEditText("CSV/" + filename);
        reader.LoadCSVFile(content);
        int rowCount = reader.GetRowCount();
        // Cleared first so Init can be run again. Dictionary.Add throws on a repeated Key, so each
        // Key may appear only once in the CSV.
        mDatas.Clear();
        for (int i = 0; i < rowCount; ++i)
        {
            var source = reader.GetRow(i);
            var data = new Static_Config_t(ref source);
            mDatas.Add(data.Key, data);
        }

        Debug.Log($"{filename}数据{mDatas.Count}条");
        return true;
    }

    public void DeInit()
    {
        
    }

    /// <summary>
    /// 根据ID获取配置的string数据
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public string GetDataById(string id)
    {
        if (!mDatas.ContainsKey(id))
        {
            return "";
        }

        return mDatas[id].Value;
    }

    public int GetIntDataById(string id)
    {
        var data= GetDataById(id);
        if (string.IsNullOrEmpty(data))
        {
            return 0;
        }
        // Only missing or empty values give 0; present but non-numeric text makes int.Parse throw.
        return int.Parse(data);
    }

    public long GetLongDataById(string id)
    {
        var data= GetDataById(id);
        if (string.IsNullOrEmpty(data))
        {
            return 0;
        }
        return long.Parse(data);
    }
    
    /// <summary>
    /// 读取long数组格式的（1;2;3）
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public List<long> GetLongArrayDataById(string id)
    {
        List<long> longs = new List<long>();
        string data = GetDataById(id);
        if (string.IsNullOrEmpty(data))
        {
            return longs;
        }

        // "1;2;3" becomes [1, 2, 3]. Every piece must parse as a long, so an empty piece such as
        // in "1;;2" throws.
        string[] splits = data.Split(';');
        for (int i = 0; i < splits.Length; i++)
        {
            longs.Add(long.Parse(splits[i]));
        }

        return longs;
    }
    
    /// <summary>
    /// 读取string数组格式的（a;b;c）
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public List<string> GetStringArrayDataById(string id)
    {
        List<string> strings = new List<string>();
        string data = GetDataById(id);
        if (string.IsNullOrEmpty(data))
        {
            return strings;
        }

        // Pieces are kept as they are, empty ones included, so "a;;b" gives three entries.
        return new List<string>(data.Split(';'));
    }
}
