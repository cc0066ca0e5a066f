// Stand-ins for the ad, in-app purchase, analytics and publisher (Ohayoo) SDK entry points.
public class AdManager
{
    public static AdManager Instance { get; } = new AdManager();

    public bool IsInited { get; private set; }

    public void Init()
    {
        IsInited = true;
    }
}

public class IAPManager
{
    private static readonly IAPManager sInstance = new IAPManager();

    public bool IsInited { get; private set; }

    public static IAPManager GetInstance()
    {
        return sInstance;
    }

    public void Init()
    {
        IsInited = true;
    }
}

public class DataAnalyticsManager
{
    private static readonly DataAnalyticsManager sInstance = new DataAnalyticsManager();

    public bool IsInited { get; private set; }

    public static DataAnalyticsManager GetInstance()
    {
        return sInstance;
    }

    public void Init()
    {
        IsInited = true;
    }
}

public class OHayooSDK
{
    public static OHayooSDK Instance { get; } = new OHayooSDK();

    public bool IsInited { get; private set; }

    public void Init()
    {
        IsInited = true;
    }
}
