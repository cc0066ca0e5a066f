/*
 * Loads assets from Resources by path with the extension dropped, and caches each successful load
 * so later calls for the same path return the same object. Init builds mResourcesList from
 * comma-separated list files, one per given folder. GetFileList filters that list by folder
 * prefix, and LoadAllResource loads the matches across frames, picking the asset type from each
 * file's extension. Cache entries are keyed by the Crc32 of the path.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

/// <summary>
/// 资源管理器
/// 多次加载缓存资源
/// </summary>
public partial class ResourceManager
{
    /// <summary>
    /// 缓存使用的资源列表
    /// </summary>
    protected Dictionary<uint, ResouceItem> mResouceItemDic = new Dictionary<uint, ResouceItem>();
    /// <summary>
    /// 资源文件列表
    /// </summary>
    private List<string> mResourcesList = new List<string>();

    public Dictionary<string, System.Type> mSpecialLoadCalssType = new Dictionary<string, Type>();

    private static ResourceManager _instance = null;

    /// <summary>
    /// 资源管理器初始化
    /// </summary>
    public static ResourceManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ResourceManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// 初始化资源列表
    /// </summary>
    public void Init(List<string> resourcesDirList, Dictionary<string, Type> specialLoadCalssType)
    {
        //资源文件名中提出所有文件路径
        foreach (string dirPath in resourcesDirList)
        {
            // The list file path is cut at its first dot before loading, and its text is split on
            // commas without trimming, so spaces or newlines stay part of the entries.
            string resourcesFile = System.IO.Path.Combine(dirPath, Config.RESOURCES_LIST_FILE_NAME);
            TextAsset listFile = LoadResource<TextAsset>(resourcesFile.Split('.')[0]);
            if ((listFile != null) && (!string.IsNullOrEmpty(listFile.text)))
            {
                mResourcesList.AddRange(listFile.text.Split(','));
            }
        }
        if (specialLoadCalssType != null)
        {
            // A null map keeps the existing one; a non-null map replaces it instead of merging.
            mSpecialLoadCalssType = specialLoadCalssType;
        }
    }

    public IEnumerator LoadAllResource(string path,Action<int,int> progressCallback=null, 
        Action<List<UnityEngine.Object>> completeCallback=null)
    {
        List<UnityEngine.Object> objList = new List<UnityEngine.Object>();
        List<string> fileNameList = GetFileList(path);
        // Spreads the loads over about 20 frames: 45 files give ceil(2.25) = 3, so the coroutine
        // yields after the 4th successful load and then after every 3rd.
        double onceLoadCount = Math.Ceiling(fileNameList.Count / 20f);
        for (int i = 0, count=0; i < fileNameList.Count; i++,count++)
        {
            string file = fileNameList[i];
            // The type comes from the text between the first and second dot, e.g. "UI/bg.png"
            // loads a Sprite, while a name with no dot, or "a.b.png", falls through to GameObject.
            string[] dotSplits = file.Split('.');
            file = dotSplits[0];
            string tail = "";
            if (dotSplits.Length > 1)
            {
                tail = dotSplits[1];
            }
            UnityEngine.Object obj = null;
            switch (tail)
            {
                case "png":
                case "jpg":
                    obj = LoadResource<Sprite>(file); break;
                case "txt":
                case "bytes":
                case "xml":
                    obj = LoadResource<TextAsset>(file); break;
                case "mp3":
                    obj = LoadResource<AudioClip>(file); break;
                case "asset":
                    //enum 将枚举类型回传给asset进行load
                    foreach (KeyValuePair<string,System.Type> keyV in mSpecialLoadCalssType)
                    {
                        // The first key that prefixes the path decides the type; with no match obj
                        // stays null and the file is skipped.
                        if (file.StartsWith(keyV.Key))
                        {
                            obj = LoadResource(file,keyV.Value);
                            break;
                        }
                    }
                    break;
                default:
                    obj = LoadResource<GameObject>(file); break;
            }
            // Failed loads are left out of objList and report no progress, so progressCallback may
            // skip numbers and never reach the total.
            if (obj != null)
            {
                objList.Add(obj);
                if (progressCallback != null)
                {
                    progressCallback(i+1,fileNameList.Count);
                }
                if (count >= onceLoadCount)
                {
                    count = 0;
                    yield return null;
                }
            }
        }
        if (completeCallback != null)
        {
            completeCallback(objList);
        }
    }

    /// <summary>
    /// 获取匹配路径的文件列表
    /// </summary>
    public List<string> GetFileList(string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            // An empty path returns the list itself, not a copy.
            return mResourcesList;
        }
        if (path.StartsWith("/"))
        {
            path = path.Substring(1);
        }
        // Normalising "/UI" to "UI/" makes the prefix match whole folders, so "UI/a.png" matches
        // but "UIX/a.png" does not.
        if (!path.EndsWith("/"))
        {
            path = path + "/";
        }
        List<string> list = new List<string>();
        foreach (string fileName in mResourcesList)
        {
            if (fileName.StartsWith(path))
            {
                list.Add(fileName);
            }
        }
        return list;
    }
    /// <summary>
    /// 加载资源，并进行缓存
    /// </summary>
    public UnityEngine.Object LoadResource(string path,Type type)
    {
        if (string.IsNullOrEmpty(path))
        {
            return null;
        }
        path = path.Split('.')[0];
        UnityEngine.Object tmpObj=null;
        ResouceItem resouceItem = GetResouceItem(path);
        // The cache is keyed only by path, so the type argument matters only on the first
        // successful load of that path.
        if (resouceItem != null && resouceItem.m_Obj!=null)
        {
            return resouceItem.m_Obj;
        }

        try
        {
            tmpObj = Resources.Load(path, type);
            // Only non-null results are cached, so a missing asset goes back to Resources.Load on
            // every call.
            if (tmpObj != null)
            {
                resouceItem = new ResouceItem();
                resouceItem.m_Obj = tmpObj;
                uint crc = Crc32.GetCrc32(path);
                mResouceItemDic.Add(crc, resouceItem);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("LoadResource:" + path+","+e);
        }
        return tmpObj;
    }

    /// <summary>
    /// 加载资源，并进行缓存
    /// </summary> 
    public string LoadResourceEditText(string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            Debug.LogWarning("路径不能为空");
            return string.Empty;
        }
        path = path.Split('.')[0];
        // Returns the empty string both for an empty path and for a missing asset, so callers
        // cannot tell these apart from an empty text file.
        TextAsset asset = LoadResource<TextAsset>(path);
        if (asset == null)
        {
            Debug.LogWarning("加载文本失败:" + path);
            return string.Empty;
        }
        return asset.text;
    }

    /// <summary>
    /// 清除缓存中的资源文件
    /// </summary>
    public void ClearCache()
    {

    }

    /// <summary>
    /// 缓存资源
    /// </summary>
    ResouceItem GetResouceItem(string path)
    {
        uint crc = Crc32.GetCrc32(path);
        if (mResouceItemDic.ContainsKey(crc))
        {
            return mResouceItemDic[crc];
        }
        return null;
    }
}
