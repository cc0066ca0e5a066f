/*
 * One Config.csv row, whose Key and Value are both kept as strings.
 */
using System.Collections.Generic;

/// <summary>
/// Config.csv 的一行
/// </summary>
public class Static_Config_t
{
    public string Key;
    public string Value;

    public Static_Config_t(ref Dictionary<string, string> row)
    {
        Key = CSVReader.GetString(row, "Key");
        Value = CSVReader.GetString(row, "Value");
    }
}
