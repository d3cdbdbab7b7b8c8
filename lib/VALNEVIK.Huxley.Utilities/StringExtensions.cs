namespace VALNEVIK.Huxley.Utilities
{
    public static class StringExtensions
    {
        /// <summary>"true"/"false" (any case, or 1/0) as a bool; anything else is false.</summary>
        public static bool ToBoolOrDefault(this string value)
        {
            bool result;
            if (bool.TryParse(value, out result))
            {
                return result;
            }

            return value == "1";
        }
    }
}
