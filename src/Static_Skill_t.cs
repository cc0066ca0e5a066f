/*
 * Turns one Skill.csv row into the skill-book and gold cost of one skill level, reading each
 * column by name with CSVReader.
 */
using System.Collections.Generic;

/// <summary>
/// Skill.csv 的一行：技能一个等级的学习消耗
/// </summary>
public class Static_Skill_t
{
    public int Level;
    public long CostSkillBooks;
    public long CostGold;

    public Static_Skill_t(ref Dictionary<string, string> row)
    {
        Level = CSVReader.GetInt(row, "Level");
        CostSkillBooks = CSVReader.GetLong(row, "CostSkillBooks");
        CostGold = CSVReader.GetLong(row, "CostGold");
    }
}
