/*
 * Turns one parsed Furniture.csv row into a record of one furniture level, reading each column by
 * name through CSVReader. It holds the level's display data (name resource, icon, list type) and
 * its two gold amounts.
 */
using System.Collections.Generic;

/// <summary>
/// Furniture.csv 的一行：一件家具的一个等级
/// </summary>
public class Static_Furniture_t
{
    public string ID;
    public int Level;
    /// <summary>
    /// 0 表示不在家具列表中显示
    /// </summary>
    public int Type;
    public string NameRes;
    public string Icon;
    public long AddGold;
    public long CostGold;

    /// <summary>
    /// The row is passed by ref but only read. Each field takes whatever CSVReader returns for its
    /// column name.
    /// </summary>
    public Static_Furniture_t(ref Dictionary<string, string> row)
    {
        ID = CSVReader.GetString(row, "ID");
        Level = CSVReader.GetInt(row, "Level");
        Type = CSVReader.GetInt(row, "Type");
        NameRes = CSVReader.GetString(row, "NameRes");
        Icon = CSVReader.GetString(row, "Icon");
        AddGold = CSVReader.GetLong(row, "AddGold");
        CostGold = CSVReader.GetLong(row, "CostGold");
    }
}
