/// <summary>
/// 玩家可交互的开关
/// </summary>
public enum GameInteractiveSwitch
{
    /// <summary>
    /// InteractiveSwitchCtrl writes None back when the player leaves a switch area.
    /// </summary>
    None,
    Tutorial_Move,
    Tutorial_Attack,
    Tutorial_Blink,
    Tutorial_ReleaseSkill,
    // 家园里的家具
    Home_OpenTask,
    Home_Task,
    Home_Skill,
    Home_Weapon,
    Home_Adventure
}
