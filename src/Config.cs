/// <summary>
/// 版本配置
/// </summary>
public static class Config
{
    /// <summary>
    /// These static fields, unlike the consts, can be changed at run time.
    /// </summary>
    public static string VERSION_LANGUARE = "ZH";
    public const string RESOURCES_LIST_FILE_NAME = "ResourcesList.txt";
    public static bool NTP_CHECK_ENBALE = false;
    public const int TIMEZONE_OFFSET_HOUR = 8;
}
