using System;

namespace VALNEVIK.Huxley.Utilities
{
    /// <summary>
    /// Dates and times as the services record them.
    /// </summary>
    public static class DateUtility
    {
        public static DateTime NowForServices()
        {
            return DateTime.Now;
        }

        public static DateTime TodayForServices()
        {
            return NowForServices().Date;
        }
    }
}
