/// <summary>
/// 全局常量：消息、存档键、标签、场景名、资源路径和家具ID
/// </summary>
public static class Constant
{
    // 消息
    public const string MSG_UPDATE_GOLD = "MSG_UPDATE_GOLD";
    /// <summary>
    /// Like the gold message above, each message string equals its constant's name, so a name seen
    /// in a log matches the constant.
    /// </summary>
    public const string MSG_UPDATE_DIAMOND = "MSG_UPDATE_DIAMOND";
    public const string MSG_UPDATE_CUR_TASK = "MSG_UPDATE_CUR_TASK";
    public const string MSG_UPDATE_TALENT_POINTS = "MSG_UPDATE_TALENT_POINTS";
    public const string MSG_UPDATE_POWER = "MSG_UPDATE_POWER";
    public const string MSG_UPDATE_WEAPON = "MSG_UPDATE_WEAPON";
    public const string MSG_UPDATE_SKILL_LEVEL = "MSG_UPDATE_SKILL_LEVEL";
    public const string MSG_UPDATE_SKILL_BOOK_COUNT = "MSG_UPDATE_SKILL_BOOK_COUNT";
    public const string MSG_UPDATE_GRAND_TOTAL_SKILL_POINT = "MSG_UPDATE_GRAND_TOTAL_SKILL_POINT";
    public const string MSG_UPDATE_SKILL_LIBRARY_LEVEL = "MSG_UPDATE_SKILL_LIBRARY_LEVEL";
    public const string MSG_UPDATE_SKILL_LIBRARY_CD = "MSG_UPDATE_SKILL_LIBRARY_CD";
    public const string MSG_INTERACTIVE_SWITCH = "MSG_INTERACTIVE_SWITCH";
    public const string MSG_DATE_REFRESH_NOTIFY = "MSG_DATE_REFRESH_NOTIFY";
    public const string MSG_SAVE_DATA = "MSG_SAVE_DATA";

    // PlayerPrefs 键
    public const string KEY_GAME_BGM = "KEY_GAME_BGM";
    /// <summary>
    /// PlayerPrefs keys likewise equal their constant names.
    /// </summary>
    public const string KEY_GAME_SOUND = "KEY_GAME_SOUND";
    public const string KEY_GAME_SAVE_DATA = "KEY_GAME_SAVE_DATA";
    public const string KEY_USER_SAVE_DATA = "KEY_USER_SAVE_DATA";
    public const string KEY_VERSION_LANGUARE = "KEY_VERSION_LANGUARE";

    // 标签
    public const string TAG_PLAYER = "Player";
    /// <summary>
    /// Tag strings are compared with the tags objects carry, so they must match exactly, case
    /// included.
    /// </summary>
    public const string TAG_ENEMY = "Enemy";
    public const string TAG_WEAPON = "Weapon";

    // 场景
    public const string TUTORIAL_SCENE_NAME = "TutorialScene";
    /// <summary>
    /// Scenes.Register registers the tutorial and home builders under these names, so changing one
    /// here also changes the name that loads it.
    /// </summary>
    public const string HOME_SCENE_NAME = "HomeScene";

    // 图片路径
    public const string res_task_path = "Texture/Task/";
    /// <summary>
    /// Path prefixes end in a slash so a file name can be appended directly, as in res_weapon_path
    /// plus a name.
    /// </summary>
    public const string res_furnish_path = "Texture/Furnish/";
    public const string res_weapon_path = "Texture/Weapon/";

    // 家具
    public const string FURNITURE_OPEN_TASK = "Furniture_OpenTask";
    /// <summary>
    /// The home scene names its tap spots after these IDs; FURNITURE_BOOK_STORE gets no spot there.
    /// </summary>
    public const string FURNITURE_TASK = "Furniture_Task";
    public const string FURNITURE_SKILL = "Furniture_Skill";
    public const string FURNITURE_WEAPON = "Furniture_Weapon";
    public const string FURNITURE_BOOK_STORE = "Furniture_BookStore";

    /// <summary>
    /// 藏经室升级冷却（秒）
    /// </summary>
    public const long SKILL_LIBRARY_CD = 3600;
}
