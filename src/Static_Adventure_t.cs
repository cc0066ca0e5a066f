/*
 * One Adventure.csv row, each field read from its column through CSVReader. An empty
 * DifficultLevelCoefficient becomes 1; any other value is parsed with the invariant culture, so
 * "1.5" reads as 1.5 on every system locale, and text that is not a number throws a
 * FormatException. GameManager takes DifficultLevel, the coefficient and CountDownTime from this
 * row, and a CountDownTime of 0 means no time limit.
 */
using System.Collections.Generic;

/// <summary>
/// Adventure.csv 的一行：一个副本的一个难度
/// </summary>
public class Static_Adventure_t
{
    public string ID;
    public int DifficultLevel;
    public string Name;
    public string SceneName;
    public long RewardGold;
    public long RewardDiamond;
    public long RewardSkillBookCount;
    public int RewardExp;
    /// <summary>
    /// 限时（秒）
    /// </summary>
    public int CountDownTime;
    public float DifficultLevelCoefficient;

    public Static_Adventure_t(ref Dictionary<string, string> row)
    {
        ID = CSVReader.GetString(row, "ID");
        DifficultLevel = CSVReader.GetInt(row, "DifficultLevel");
        Name = CSVReader.GetString(row, "Name");
        SceneName = CSVReader.GetString(row, "SceneName");
        RewardGold = CSVReader.GetLong(row, "RewardGold");
        RewardDiamond = CSVReader.GetLong(row, "RewardDiamond");
        RewardSkillBookCount = CSVReader.GetLong(row, "RewardSkillBookCount");
        RewardExp = CSVReader.GetInt(row, "RewardExp");
        CountDownTime = CSVReader.GetInt(row, "CountDownTime");
        string coefficient = CSVReader.GetString(row, "DifficultLevelCoefficient");
        DifficultLevelCoefficient = coefficient.Length == 0 ? 1 : float.Parse(coefficient, System.Globalization.CultureInfo.InvariantCulture);
    }
}
