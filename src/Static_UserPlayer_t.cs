/*
 * Turns one UserPlayer.csv row into a player level. It holds the cost of leaving that level
 * (experience, gold, diamonds) and the combat stats the player has at it.
 */
using System.Collections.Generic;

/// <summary>
/// UserPlayer.csv 的一行：玩家一个等级的属性和升级消耗
/// </summary>
public class Static_UserPlayer_t
{
    public int Level;
    public int CostExp;
    public long CostGold;
    public long CostDiamond;
    public int Hp;
    public int Attack;
    public int AttackSpeed;
    public int MoveSpeed;
    public int CritRate;
    public int CritDamage;
    public int MaxAnger;
    public int RecoverAnger;

    /// <summary>
    /// The experience cost and every stat are read as ints. Only the gold and diamond costs are
    /// read as longs.
    /// </summary>
    public Static_UserPlayer_t(ref Dictionary<string, string> row)
    {
        Level = CSVReader.GetInt(row, "Level");
        CostExp = CSVReader.GetInt(row, "CostExp");
        CostGold = CSVReader.GetLong(row, "CostGold");
        CostDiamond = CSVReader.GetLong(row, "CostDiamond");
        Hp = CSVReader.GetInt(row, "Hp");
        Attack = CSVReader.GetInt(row, "Attack");
        AttackSpeed = CSVReader.GetInt(row, "AttackSpeed");
        MoveSpeed = CSVReader.GetInt(row, "MoveSpeed");
        CritRate = CSVReader.GetInt(row, "CritRate");
        CritDamage = CSVReader.GetInt(row, "CritDamage");
        MaxAnger = CSVReader.GetInt(row, "MaxAnger");
        RecoverAnger = CSVReader.GetInt(row, "RecoverAnger");
    }
}
