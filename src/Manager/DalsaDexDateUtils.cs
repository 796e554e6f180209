using System;

/// <summary>
/// 时间工具
/// </summary>
public class DalsaDexDateUtils
{
    /// <summary>
    /// 13位时间戳(1970年起的毫秒数,UTC)
    /// </summary>
    /// <returns></returns>
    public static long GetTimeStamp13()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    }

    /// <summary>
    /// 两个13位时间戳相差的天数(按本地日期)
    /// </summary>
    /// <param name="_startStamp"></param>
    /// <param name="_endStamp"></param>
    /// <returns></returns>
    public static int GetDiffDay(long _startStamp, long _endStamp)
    {
        DateTime startDay = DateTimeOffset.FromUnixTimeMilliseconds(_startStamp).LocalDateTime.Date;
        DateTime endDay = DateTimeOffset.FromUnixTimeMilliseconds(_endStamp).LocalDateTime.Date;
        return (endDay - startDay).Days;
    }
}
