/*
 * Converts DateTime values to and from Unix timestamps in milliseconds, counts how many calendar
 * days apart two timestamps fall, formats second counts as clock text, clamps a float and splits
 * strings. Both day counters turn each moment into a whole-day index in the chosen zone and
 * subtract the two, so only the dates matter and not the hours elapsed.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 通用工具：时间戳（毫秒）、日期间隔、字符串解析
/// </summary>
public static class Utils
{
    static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// 当前UTC时间戳（毫秒）
    /// </summary>
    public static long TimestampNow()
    {
        return DateTimeToTimestamp(DateTime.UtcNow);
    }

    /// <summary>
    /// 时间转时间戳（毫秒），未指定类型的时间按UTC处理
    /// </summary>
    public static long DateTimeToTimestamp(DateTime time)
    {
        if (time.Kind == DateTimeKind.Local)
        {
            time = time.ToUniversalTime();
        }
        // Example: one day after the epoch is 864,000,000,000 ticks, and dividing by 10,000 ticks
        // per millisecond gives 86,400,000. Integer division drops any leftover sub-millisecond
        // ticks.
        return (time.Ticks - Epoch.Ticks) / TimeSpan.TicksPerMillisecond;
    }

    /// <summary>
    /// 时间戳（毫秒）转指定时区的时间
    /// </summary>
    public static DateTime TimestampToDateTime(long timestamp, int timezoneOffsetHour)
    {
        // The offset is added to a UTC value, so the clock reads as local to that zone while the
        // Kind stays Utc.
        return Epoch.AddMilliseconds(timestamp).AddHours(timezoneOffsetHour);
    }

    /// <summary>
    /// 两个时间戳之间跨过的天数（按指定时区的零点计）
    /// </summary>
    public static long GetDaysInterval(long time1, long time2, int timezoneOffsetHour)
    {
        // Example at offset 8: local times of 23:30 and 00:30 the next day are only one hour
        // apart, but they fall on different dates, so the result is 1.
        return Math.Abs(DayIndex(TimestampToDateTime(time1, timezoneOffsetHour)) - DayIndex(TimestampToDateTime(time2, timezoneOffsetHour)));
    }

    /// <summary>
    /// 两个时间戳之间跨过的天数（按本地时间零点计）
    /// </summary>
    public static long GetLocalDaysInterval(long time1, long time2)
    {
        DateTime local1 = Epoch.AddMilliseconds(time1).ToLocalTime();
        DateTime local2 = Epoch.AddMilliseconds(time2).ToLocalTime();
        return Math.Abs(DayIndex(local1) - DayIndex(local2));
    }

    static long DayIndex(DateTime time)
    {
        return time.Date.Ticks / TimeSpan.TicksPerDay;
    }

    /// <summary>
    /// 秒数格式化为 mm:ss 或 hh:mm:ss
    /// </summary>
    public static string GetTime(long seconds)
    {
        TimeSpan span = TimeSpan.FromSeconds(seconds);
        if (seconds >= 3600)
        {
            // TotalHours lets the hours go past 24, so 90000 seconds gives 25:00:00.
            return $"{(long)span.TotalHours:00}:{span.Minutes:00}:{span.Seconds:00}";
        }
        return $"{span.Minutes:00}:{span.Seconds:00}";
    }

    /// <summary>
    /// 把value限制在[min, max]
    /// </summary>
    public static float CompareNumber(float min, float max, float value)
    {
        if (value < min)
        {
            return min;
        }
        if (value > max)
        {
            return max;
        }
        return value;
    }

    /// <summary>
    /// 按分隔符拆分字符串，忽略空项
    /// </summary>
    public static void ParseStrings(string src, ref List<string> list, char separator)
    {
        list.Clear();
        if (string.IsNullOrEmpty(src))
        {
            return;
        }
        foreach (string item in src.Split(separator))
        {
            if (item.Length > 0)
            {
                list.Add(item);
            }
        }
    }
}
