// Stand-in for Time of Day's TOD_CycleParameters: the sky's hour (0-24) and date.
using System;

[Serializable]
public class TOD_CycleParameters
{
    public float Hour = 12f;
    public int Day = 15;
    public int Month = 6;
    public int Year = 2017;

    /// <summary>The date, with day and month kept inside the calendar.</summary>
    internal DateTime Date
    {
        get
        {
            int year = Math.Min(Math.Max(Year, 1), 9999);
            int month = Math.Min(Math.Max(Month, 1), 12);
            int day = Math.Min(Math.Max(Day, 1), DateTime.DaysInMonth(year, month));
            return new DateTime(year, month, day);
        }
    }

    /// <summary>Moves the time on by the given hours, rolling the date over at midnight.</summary>
    internal void AddHours(float hours)
    {
        Hour += hours;
        while (Hour >= 24f)
        {
            Hour -= 24f;
            DateTime next = Date.AddDays(1);
            Day = next.Day;
            Month = next.Month;
            Year = next.Year;
        }
    }
}
