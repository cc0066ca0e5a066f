/*
 * Cache entry for one loaded asset; ResourceManager puts the loaded object in m_Obj and stores the
 * entry under the path's CRC.
 */
using UnityEngine;

public class ResouceItem
{
    public string m_Path = string.Empty;
    //非Loader加载出来的资源名
    public string m_AssetName = string.Empty;

    public uint m_Crc = 0;
    public UnityEngine.Object m_Obj = null;
    public int m_Guid = 0;
    public float m_LastUseTime = 0.0f;
    protected int m_RefCount = 0;
    //是否清空
    public bool m_Clear = true;

    /// <summary>
    /// 引用计数
    /// </summary>
    public int RefCount
    {
        get { return m_RefCount; }
        set
        {
            // A negative count is still stored and only logged as an error.
            m_RefCount = value;
            if (m_RefCount < 0)
            {
                Debug.LogError("refcount < 0" + m_RefCount + " ," + (m_Obj != null ? m_Obj.name : "name is null"));
            }
        }
    }
}
