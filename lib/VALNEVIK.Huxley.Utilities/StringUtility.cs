using System.Text.RegularExpressions;

namespace VALNEVIK.Huxley.Utilities
{
    /// <summary>Text helpers of the fixed-width report files.</summary>
    public static class StringUtility
    {
        /// <summary>At most the first length characters of a text ("" for none).</summary>
        public static string Substring(string value, int length)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }
            return value.Length <= length ? value : value.Substring(0, length);
        }

        /// <summary>The text with each run of white space made one space, and none at either end ("" for none).</summary>
        public static string RemoveExtraSpaces(this string value)
        {
            return string.IsNullOrEmpty(value) ? string.Empty : Regex.Replace(value, @"\s+", " ").Trim();
        }
    }
}
