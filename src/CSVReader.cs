/*
 * Turns CSV text into rows keyed by the first line's column names. Parse splits the text into
 * lines of fields, LoadCSVFile pairs each later line with the header, and the static getters read
 * one cell by name, trimmed. LoadCSVFile must run before GetRowCount or GetRow, and each call
 * replaces the rows of the one before.
 */
using System.Collections.Generic;
using System.Text;

/// <summary>
/// CSV读取：首行为表头，其余每行按表头名取值
/// </summary>
public class CSVReader
{
    private List<Dictionary<string, string>> mRows = new List<Dictionary<string, string>>();

    public void LoadCSVFile(string content)
    {
        mRows.Clear();
        // Null content is read as empty text, leaving no rows.
        List<List<string>> lines = Parse(content ?? "");
        if (lines.Count == 0)
        {
            return;
        }
        List<string> header = lines[0];
        for (int i = 1; i < lines.Count; i++)
        {
            var row = new Dictionary<string, string>();
            for (int j = 0; j < header.Count; j++)
            {
                // A short line fills its missing columns with ""; fields past the header's count
                // are dropped; for a repeated header name the later column's value wins.
                row[header[j]] = j < lines[i].Count ? lines[i][j] : "";
            }
            mRows.Add(row);
        }
    }

    public int GetRowCount()
    {
        return mRows.Count;
    }

    public Dictionary<string, string> GetRow(int index)
    {
        return mRows[index];
    }

    /// <summary>
    /// 按列名取值，缺列时为空串
    /// </summary>
    public static string GetString(Dictionary<string, string> row, string column)
    {
        string value;
        return row.TryGetValue(column, out value) ? value.Trim() : "";
    }

    /// <summary>
    /// 按列名取整数，空值为0
    /// </summary>
    public static int GetInt(Dictionary<string, string> row, string column)
    {
        string value = GetString(row, column);
        // Text that is not an integer throws FormatException from int.Parse.
        return value.Length == 0 ? 0 : int.Parse(value);
    }

    public static long GetLong(Dictionary<string, string> row, string column)
    {
        string value = GetString(row, column);
        return value.Length == 0 ? 0 : long.Parse(value);
    }

    /// <summary>
    /// 拆分行和字段，支持引号内的逗号、换行和转义的双引号，跳过空行
    /// </summary>
    static List<List<string>> Parse(string text)
    {
        var lines = new List<List<string>>();
        var fields = new List<string>();
        var field = new StringBuilder();
        bool quoted = false;
        // A leading byte-order mark is skipped so it does not become part of the first column
        // name.
        int start = text.Length > 0 && text[0] == '\uFEFF' ? 1 : 0;
        // Runs one step past the end and treats it as a newline, so the last line is closed even
        // without a trailing newline.
        for (int i = start; i <= text.Length; i++)
        {
            char c = i < text.Length ? text[i] : '\n';
            if (quoted)
            {
                // Inside quotes a doubled quote is one literal quote: "a""b" gives a"b.
                if (c == '"' && i + 1 < text.Length && text[i + 1] == '"')
                {
                    field.Append('"');
                    i++;
                }
                else if (c == '"')
                {
                    quoted = false;
                }
                else if (i < text.Length)
                {
                    field.Append(c);
                }
            }
            else if (c == '"')
            {
                quoted = true;
            }
            else if (c == ',')
            {
                fields.Add(field.ToString());
                field.Clear();
            }
            else if (c == '\n' || c == '\r')
            {
                // A line break with nothing pending adds no row, so blank lines and the \n of a
                // \r\n pair are skipped.
                if (fields.Count > 0 || field.Length > 0)
                {
                    fields.Add(field.ToString());
                    lines.Add(fields);
                    fields = new List<string>();
                    field.Clear();
                }
            }
            else
            {
                field.Append(c);
            }
        }
        return lines;
    }
}
