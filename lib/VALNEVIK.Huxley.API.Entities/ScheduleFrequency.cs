/*
 * How often a periodic schedule falls due, stored as a short; the values run 0 to 13 with no gaps,
 * from one-time to yearly.
 */
namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// How often a periodic schedule falls due.
    /// </summary>
    public enum ScheduleFrequency : short
    {
        OneTime = 0,
        Daily = 1,
        Weekly = 2,
        Fortnightly = 3,
        EveryNDays = 4,
        Every3Weeks = 5,
        Every4Weeks = 6,
        Monthly = 7,
        Monthly2Times = 8,
        EveryNMonths = 9,
        Quarterly = 10,
        Every4Months = 11,
        BiAnnually = 12,
        Yearly = 13
    }
}
