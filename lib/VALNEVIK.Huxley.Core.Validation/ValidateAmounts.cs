using System;
using System.Globalization;

namespace VALNEVIK.Huxley.Core.Validation
{
    /// <summary>
    /// Checks the amounts that a bank feed rule condition matches: one bound ("&gt;100") or a range of two
    /// ("&gt;=10,&lt;50"). Each bound is a comparison sign (&lt;, &lt;=, &gt;, &gt;=) followed by a positive amount
    /// with at most two decimal places; the two bounds of a range must point opposite ways.
    /// </summary>
    public static class ValidateAmounts
    {
        public static bool ValidateBankRuleConditionAmounts(string value, Action wrongSigns, Action allSameSigns, Action notValid)
        {
            var bounds = value.Split(',');
            if (bounds.Length > 2)
            {
                notValid();
                return false;
            }

            var directions = new int[bounds.Length];
            for (int i = 0; i < bounds.Length; i++)
            {
                var bound = bounds[i].Trim();
                int signLength = bound.StartsWith("<=") || bound.StartsWith(">=") ? 2 : bound.StartsWith("<") || bound.StartsWith(">") ? 1 : 0;
                if (signLength == 0)
                {
                    wrongSigns();
                    return false;
                }

                directions[i] = bound[0] == '<' ? -1 : 1;
                decimal amount;
                if (!decimal.TryParse(bound.Substring(signLength), NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out amount)
                    || decimal.Round(amount, 2) != amount)
                {
                    notValid();
                    return false;
                }
            }

            if (directions.Length == 2 && directions[0] == directions[1])
            {
                allSameSigns();
                return false;
            }

            return true;
        }
    }
}
