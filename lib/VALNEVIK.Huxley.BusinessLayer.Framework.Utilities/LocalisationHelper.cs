using System;
using System.Globalization;
using System.Threading;

namespace VALNEVIK.Huxley.BusinessLayer.Framework.Utilities
{
    /// <summary>
    /// Runs code under a culture, and puts the thread's cultures back afterwards.
    /// </summary>
    public static class LocalisationHelper
    {
        /// <summary>The date in the culture's short date pattern.</summary>
        public static string GetFormattedDateShort(DateTime date, CultureInfo cultureInfo)
        {
            return date.ToString("d", cultureInfo ?? CultureInfo.CurrentCulture);
        }

        public static void ExecuteWithCultureInfo(CultureInfo cultureInfo, Action action)
        {
            var thread = Thread.CurrentThread;
            var culture = thread.CurrentCulture;
            var uiCulture = thread.CurrentUICulture;
            try
            {
                thread.CurrentCulture = cultureInfo;
                thread.CurrentUICulture = cultureInfo;
                action();
            }
            finally
            {
                thread.CurrentCulture = culture;
                thread.CurrentUICulture = uiCulture;
            }
        }
    }
}
