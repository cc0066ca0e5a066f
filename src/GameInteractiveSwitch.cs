/// <summary>
/// 玩家可交互的开关
/// </summary>
public enum GameInteractiveSwitch
{
    None,
    Tutorial_Move,
    Tutorial_Attack,
    Tutorial_Blink,
    Tutorial_ReleaseSkill
}
