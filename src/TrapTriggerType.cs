/// <summary>
/// 机关触发方式
/// </summary>
public enum TrapTriggerType
{
    None,
    Loop,
    NormalSwitch,
    Interactive
}
