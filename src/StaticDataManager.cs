/// <summary>
/// Lazily created singleton with no fields besides its instance; Init always returns true and
/// Deinit does nothing.
/// </summary>
public class StaticDataManager
{
    private static StaticDataManager _instance = null;

    /// <summary>
    /// 静态数据管理者-单例
    /// </summary>
    public static StaticDataManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new StaticDataManager();
            }
            return _instance;
        }
    }


    public bool Init()
    {
        return true;
    }

    public void Deinit()
    {

    }
}
