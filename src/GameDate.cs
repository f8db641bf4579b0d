using System;
using UnityEngine;

/// <summary>
/// A point in game time. Every field counts from 0 like hour and minute (dayOfSeason 0 is the
/// first day of a season, year 0 the first year); day is the weekday, Mon on day 0 of the game.
/// </summary>
[Serializable]
public struct GameDate
{
    public const int SEC_IN_MIN = 60;
    public const int MIN_IN_HOUR = 60;
    public const int HOUR_IN_DAY = 24;
    public const int DAY_IN_WEEK = 7;
    public const int DAY_IN_SEASON = 28;
    public const int SEASON_IN_YEAR = 4;
    public const int MIN_IN_DAY = MIN_IN_HOUR * HOUR_IN_DAY;

    public int minute;
    public int hour;
    public Day day;
    public int dayOfSeason;
    public Season season;
    public int year;

    public ulong TotalDays()
    {
        return ((ulong)year * SEASON_IN_YEAR + (ulong)season) * DAY_IN_SEASON + (ulong)dayOfSeason;
    }

    public ulong ToMinutes()
    {
        return TotalDays() * MIN_IN_DAY + (ulong)(hour * MIN_IN_HOUR + minute);
    }

    public static GameDate MinToGameDate(ulong minutes)
    {
        ulong days = minutes / MIN_IN_DAY;
        int minuteOfDay = (int)(minutes % MIN_IN_DAY);
        return new GameDate
        {
            minute = minuteOfDay % MIN_IN_HOUR,
            hour = minuteOfDay / MIN_IN_HOUR,
            day = (Day)(days % DAY_IN_WEEK),
            dayOfSeason = (int)(days % DAY_IN_SEASON),
            season = (Season)(days / DAY_IN_SEASON % SEASON_IN_YEAR),
            year = (int)(days / DAY_IN_SEASON / SEASON_IN_YEAR)
        };
    }

    public static GameDate operator +(GameDate date, Time time)
    {
        return MinToGameDate(date.ToMinutes() + time.ToMinutes());
    }

    public static bool operator <(GameDate a, GameDate b) => a.ToMinutes() < b.ToMinutes();
    public static bool operator >(GameDate a, GameDate b) => a.ToMinutes() > b.ToMinutes();
    public static bool operator <=(GameDate a, GameDate b) => a.ToMinutes() <= b.ToMinutes();
    public static bool operator >=(GameDate a, GameDate b) => a.ToMinutes() >= b.ToMinutes();
    public static bool operator ==(GameDate a, GameDate b) => a.ToMinutes() == b.ToMinutes();
    public static bool operator !=(GameDate a, GameDate b) => a.ToMinutes() != b.ToMinutes();

    public override bool Equals(object obj) => obj is GameDate other && this == other;
    public override int GetHashCode() => ToMinutes().GetHashCode();

    /// <summary>
    /// A length of game time, such as a recipe's or a crop's.
    /// </summary>
    [Serializable]
    public struct Time
    {
        public int days;
        public int hours;
        public int minutes;

        public ulong ToMinutes()
        {
            return (ulong)Math.Max(0, (days * HOUR_IN_DAY + hours) * MIN_IN_HOUR + minutes);
        }

        public bool IsZero()
        {
            return ToMinutes() == 0;
        }

        /// <summary>
        /// Divides the whole length, rounded to the minute: 60 minutes / 2 is 30 minutes.
        /// </summary>
        public static Time operator /(Time time, float divisor)
        {
            int total = Mathf.RoundToInt(time.ToMinutes() / divisor);
            return new Time { days = total / MIN_IN_DAY, hours = total % MIN_IN_DAY / MIN_IN_HOUR, minutes = total % MIN_IN_HOUR };
        }
    }
}
