/// <summary>
/// 资源管理器：按类型加载
/// </summary>
public partial class ResourceManager
{
    /// <summary>
    /// 加载资源，并进行缓存
    /// </summary>
    public T LoadResource<T>(string path) where T : UnityEngine.Object
    {
        return LoadResource(path, typeof(T)) as T;
    }
}
