/// <summary>
/// 战斗场景的类型
/// </summary>
public enum BattleSceneType
{
    None,
    Task,
    Tutorial,
    Adventure
}
