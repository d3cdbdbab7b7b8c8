namespace VALNEVIK.Huxley.API.Enums
{
    /// <summary>
    /// The months of a year, numbered as the calendar numbers them.
    /// </summary>
    public enum MonthsOfYear
    {
        January = 1,
        February = 2,
        March = 3,
        April = 4,
        May = 5,
        June = 6,
        July = 7,
        August = 8,
        September = 9,
        October = 10,
        November = 11,
        December = 12
    }
}
