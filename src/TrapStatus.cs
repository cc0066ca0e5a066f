/// <summary>
/// 机关状态
/// </summary>
public enum TrapStatus
{
    Close,
    Open
}
