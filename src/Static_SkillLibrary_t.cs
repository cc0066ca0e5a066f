/*
 * Turns one SkillLibrary.csv row into one library level. It holds the skill points added, the cap
 * on skill points and the required home level.
 */
using System.Collections.Generic;

/// <summary>
/// SkillLibrary.csv 的一行：藏经室的一个等级
/// </summary>
public class Static_SkillLibrary_t
{
    public long Level;
    public long AddSkillPoint;
    public long MaxSkillPoint;
    public long RequireHomeLevel;

    /// <summary>
    /// Every column, Level included, is read as a long. The other tables read Level as an int.
    /// </summary>
    public Static_SkillLibrary_t(ref Dictionary<string, string> row)
    {
        Level = CSVReader.GetLong(row, "Level");
        AddSkillPoint = CSVReader.GetLong(row, "AddSkillPoint");
        MaxSkillPoint = CSVReader.GetLong(row, "MaxSkillPoint");
        RequireHomeLevel = CSVReader.GetLong(row, "RequireHomeLevel");
    }
}
