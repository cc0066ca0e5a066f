/// <summary>
/// 玩家操作
/// </summary>
public enum PlayerOperator
{
    Move,
    Attack,
    Blink,
    ReleaseSkill
}
