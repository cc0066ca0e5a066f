/// <summary>
/// 静态数据入口：CSV表和数据资源
/// </summary>
public static class StaticDataInterface
{
    /// <summary>
    /// Every table object is created once, when the type is first used; PreInit and Init only fill
    /// them.
    /// </summary>
    public static StaticConfig Configs { get; } = new StaticConfig();
    public static StaticAdventure Adventure { get; } = new StaticAdventure();
    public static StaticTask Tasks { get; } = new StaticTask();
    public static StaticFurniture Furnitures { get; } = new StaticFurniture();
    public static StaticUserPlayer UserPlayer { get; } = new StaticUserPlayer();
    public static StaticSkillLibrary SkillLibrary { get; } = new StaticSkillLibrary();
    public static StaticSkill Skills { get; } = new StaticSkill();
    public static SkillInfo SkillInfo { get; } = new SkillInfo();
    public static WeaponInfo WeaponInfo { get; } = new WeaponInfo();

    /// <summary>
    /// 读取CSV表，不依赖预加载
    /// </summary>
    public static void PreInit()
    {
        // Each table reads its own CSV file through ResourceManager.
        Configs.Init();
        Adventure.Init();
        Tasks.Init();
        Furnitures.Init();
        UserPlayer.Init();
        SkillLibrary.Init();
        Skills.Init();
    }

    /// <summary>
    /// 预加载完成后索引数据资源
    /// </summary>
    public static void Init()
    {
        // WeaponInfo is not filled by either method.
        SkillInfo.Init();
    }
}
