// Stand-ins for the ad, in-app purchase, analytics and publisher (Ohayoo) SDK entry points.
public class AdManager
{
    public static AdManager Instance { get; } = new AdManager();

    public void Init()
    {
    }
}

public class IAPManager
{
    private static readonly IAPManager sInstance = new IAPManager();

    public static IAPManager GetInstance()
    {
        return sInstance;
    }

    public void Init()
    {
    }
}

public class DataAnalyticsManager
{
    private static readonly DataAnalyticsManager sInstance = new DataAnalyticsManager();

    public static DataAnalyticsManager GetInstance()
    {
        return sInstance;
    }

    public void Init()
    {
    }
}

public class OHayooSDK
{
    public static OHayooSDK Instance { get; } = new OHayooSDK();

    public void Init()
    {
    }
}
