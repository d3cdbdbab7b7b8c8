using System.Linq;

namespace VALNEVIK.Huxley.Utilities
{
    /// <summary>
    /// Checks of payments made to the tax office: its trust (direct credit) bank account and the EFT code
    /// (payment reference number) that a payment to it carries as statement text.
    /// </summary>
    public static class ATOUtility
    {
        private const string TrustAccountBsb = "093003";
        private const string TrustAccountNumber = "316385";

        /// <summary>An EFT code is the payment reference number: 10 to 13 digits (spaces and dashes between them allowed).</summary>
        public static bool IsValidATOEFTCode(string eftCode)
        {
            if (string.IsNullOrWhiteSpace(eftCode))
                return false;
            string digits = Strip(eftCode);
            return digits.Length >= 10 && digits.Length <= 13 && digits.All(char.IsDigit);
        }

        /// <summary>Whether the BSB and account number are the tax office's direct credit trust account.</summary>
        public static bool IsValidATOTrustAccount(string bsbNumber, string accountNumber)
        {
            if (bsbNumber == null || accountNumber == null)
                return false;
            return Strip(bsbNumber) == TrustAccountBsb && Strip(accountNumber).TrimStart('0') == TrustAccountNumber;
        }

        private static string Strip(string value)
        {
            return new string(value.Where(c => c != ' ' && c != '-').ToArray());
        }
    }
}
