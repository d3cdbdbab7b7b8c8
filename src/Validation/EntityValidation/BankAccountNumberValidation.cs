/*
 * Validates a bank account number written as bank, branch, account and suffix digit groups, and
 * returns a BankAccountValidationResult that names the first check that failed. CheckNZBankAccount
 * removes hyphens and cuts the string at fixed offsets. It parses the four groups, then checks in
 * order the accepted bank ids, the per-bank branch ranges, the suffix rule and a weighted
 * checksum. ComputeAlgorithm asks GetAlgorithm which checksum letter applies and dispatches to one
 * Compute method. Each Compute method weighs the digits of every group with FindAlgorithmValue, or
 * with the digit-summing FindAlgorithmValueForEorG, and tests the total modulo 11 or 10. The only
 * state is static read-only tables, so calls do not affect each other.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.ValidationFramework;
using System;
using System.Linq;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class BankAccountNumberValidation
    {
        // enums and constants
        private static readonly Int32[] BankIdList = new Int32[] { 1, 2, 3, 4, 6, 8, 9, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22,
                                                                    23, 24, 25, 26, 27, 28, 29, 30, 31, 33, 35, 38 };
        /// <summary>
        /// Banks whose checksum is A or B. GetAlgorithm tests this list before its switch, so an id
        /// here never reaches the D to X cases. Every id here is also in BankIdList.
        /// </summary>
        private static readonly Int32[] AlgoAorBList = new Int32[] { 1, 2, 3, 4, 6, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22,
                                                                        23, 24, 27, 30, 35, 38};

        /// <summary>
        /// These lengths and the offsets below cut the hyphen-free string into 2 bank digits, 4
        /// branch digits and 7 account digits, then the suffix from offset 13 to the end. Each
        /// offset is the previous offset plus the previous length: 0, 0+2, 2+4, 6+7.
        /// </summary>
        private const int BANKID_MAXLENGTH = 2;
        private const int BRANCH_MAXLENGTH = 4;
        private const int ACCOUNT_MAXLENGTH = 7;
        private const int SUFFIX_MAXLENGTH = 3;
        private const int VARIATION_ALLOWED = 1;
        /// <summary>
        /// 15 is the 13 fixed digits plus a two-digit suffix. The length is checked after hyphens
        /// are stripped, so separators do not count towards it.
        /// </summary>
        private const int ACCOUNT_NUMBER_MINLENGTH = 15;

        private const int BANKID_OFFSET = 0;
        private const int BRANCH_OFFSET = 2;
        private const int ACCOUNT_OFFSET = 6;
        private const int SUFFIX_OFFSET = 13;

        /// <summary>
        /// Checks run in a fixed order and the first failure is returned, so an unknown bank id
        /// reports InvalidBankCode even if the branch is also wrong. Example: '01-0902-0068389-00'
        /// becomes '010902006838900' (15 characters) and splits into bank 1, branch 902, account
        /// 68389 and suffix '00'.
        /// </summary>
        public static BankAccountValidationResult CheckNZBankAccount(string accountNumber)
        {
            // Hyphens are removed anywhere in the string, not only between groups, so where they
            // sit is not checked.
            if (accountNumber.IndexOf("-") > -1)
            {
                accountNumber = accountNumber.Replace("-", "");
            }

            // Spaces are not stripped the way hyphens are, so any space rejects the whole number.
            if (accountNumber.IndexOf(" ") > -1)
            {
                return BankAccountValidationResult.InvalidAccountNumber;
            }

            if (accountNumber.Length < ACCOUNT_NUMBER_MINLENGTH)
            {
                return BankAccountValidationResult.InvalidAccountNumber_TooShort;
            }

            // Parts that do not parse as numbers give an invalid account number result.
            int bankId, branch, accountBase, intSuffix;
            // The suffix keeps all remaining characters, so a 16- or 17-character input gives a 3-
            // or 4-digit suffix. The string form is kept for ValidateSuffix, which inspects its
            // length and first character.
            string suffix = accountNumber.Substring(SUFFIX_OFFSET);
            // Substring cannot go out of range here because the length is at least 15. Leading
            // zeros disappear on parsing ('0902' becomes 902), which is why the checksum helpers
            // take integers apart digit by digit. A suffix too long for an int fails TryParse and
            // ends as InvalidAccountNumber.
            if (!int.TryParse(accountNumber.Substring(BANKID_OFFSET, BANKID_MAXLENGTH), out bankId)
                || !int.TryParse(accountNumber.Substring(BRANCH_OFFSET, BRANCH_MAXLENGTH), out branch)
                || !int.TryParse(accountNumber.Substring(ACCOUNT_OFFSET, ACCOUNT_MAXLENGTH), out accountBase)
                || !int.TryParse(suffix, out intSuffix))
            {
                return BankAccountValidationResult.InvalidAccountNumber;
            }

            // BankIdList holds the accepted bank ids. Passing it also means ValidateBranchNumber
            // and GetAlgorithm below each have a case for the id.
            if (!BankIdList.Contains(bankId))
            {
                return BankAccountValidationResult.InvalidBankCode;
            }

            if (!ValidateBranchNumber(bankId, branch))
            {
                return BankAccountValidationResult.InvalidBranchCode;
            }

            if (!ValidateSuffix(bankId, suffix))
            {
                return BankAccountValidationResult.InvalidSuffix;
            }

            // The checksum runs last, after the bank id has passed BankIdList, so GetAlgorithm
            // finds a letter for it here.
            if (!ComputeAlgorithm(bankId, branch, accountBase, intSuffix))
            {
                return BankAccountValidationResult.InvalidAccountNumber;
            }

            return BankAccountValidationResult.Succeed;
        }

        /// <summary>
        /// Sums digit times weight over accountPart, pairing the rightmost digit with the last
        /// weight and moving left. The loop stops at the first zero weight seen from the right, so
        /// positions with leading zero weights are skipped and an all-zero table gives 0. Positions
        /// beyond the number's own length read as 0. Example: weights {6,3,7,9} and branch 902 give
        /// 2*9 + 0*7 + 9*3 + 0*6 = 45.
        /// </summary>
        private static int FindAlgorithmValue(int[] weights, int accountPart)
        {
            int algo = 0;
            for (int i = weights.Length - 1; i >= 0 && weights[i] > 0; i--)
            {
                int digit = accountPart % 10;
                algo += (digit * weights[i]);
                accountPart /= 10;
            }
            return algo;
        }

        /// <summary>
        /// Walks the digits like FindAlgorithmValue, but each product is cut down to one digit by
        /// adding its digits repeatedly before it joins the total. Example: digit 8 with weight 7
        /// gives 56, then 5+6 = 11, then 1+1 = 2, so 2 is added.
        /// </summary>
        private static int FindAlgorithmValueForEorG(int[] weights, int accountPart)
        {
            int algo = 0;

            for (int i = weights.Length - 1; i >= 0 && weights[i] > 0; i--)
            {
                int digit = accountPart % 10;
                int total = digit * weights[i];
                while (total > 9)
                {
                    int first = total % 10;
                    int second = total / 10;
                    total = first + second;
                }

                algo += total;
                accountPart /= 10;
            }
            return algo;
        }

        /// <summary>
        /// A weights the four branch digits and the last six account digits; the two leading zero
        /// weights stop the loop before the first account digit. Bank id and suffix add nothing,
        /// and the number passes when the sum is a multiple of 11.
        /// </summary>
        private static bool ComputeA(int bankId, int branch, int accountBase, int suffix)
        {
            var bankIdWeights = new int[] { 0, 0 };
            var branchWeights = new int[] { 6, 3, 7, 9 };
            var accountWeights = new int[] { 0, 0, 10, 5, 8, 4, 2, 1 };
            var suffixWeights = new int[] { 0, 0, 0, 0 };

            int bankIdTotal = FindAlgorithmValue(bankIdWeights, bankId);
            int branchTotal = FindAlgorithmValue(branchWeights, branch);
            int accountTotal = FindAlgorithmValue(accountWeights, accountBase);
            int suffixTotal = FindAlgorithmValue(suffixWeights, suffix);

            int algoBase = bankIdTotal + branchTotal + accountTotal + suffixTotal;

            return algoBase % 11 == 0;
        }

        /// <summary>
        /// Same as A but the branch weights are all zero, so only the last six account digits
        /// count. GetAlgorithm picks B for account bases of 990000 and above.
        /// </summary>
        private static bool ComputeB(int bankId, int branch, int accountBase, int suffix)
        {
            var bankIdWeights = new int[] { 0, 0 };
            var branchWeights = new int[] { 0, 0, 0, 0 };
            var accountWeights = new int[] { 0, 0, 10, 5, 8, 4, 2, 1 };
            var suffixWeights = new int[] { 0, 0, 0, 0 };

            int bankIdTotal = FindAlgorithmValue(bankIdWeights, bankId);
            int branchTotal = FindAlgorithmValue(branchWeights, branch);
            int accountTotal = FindAlgorithmValue(accountWeights, accountBase);
            int suffixTotal = FindAlgorithmValue(suffixWeights, suffix);

            int algoBase = bankIdTotal + branchTotal + accountTotal + suffixTotal;
            return algoBase % 11 == 0;
        }

        /// <summary>
        /// C is the only algorithm that weights the bank id. All eight account weights are
        /// non-zero, so the loop also reads one position past the seven account digits, which is 0
        /// for any parsed seven-digit value.
        /// </summary>
        private static bool ComputeC(int bankId, int branch, int accountBase, int suffix)
        {
            var bankIdWeights = new int[] { 3, 7 };
            var branchWeights = new int[] { 0, 0, 0, 0 };
            var accountWeights = new int[] { 9, 1, 10, 5, 3, 4, 2, 1 };
            var suffixWeights = new int[] { 0, 0, 0, 0 };

            int bankIdTotal = FindAlgorithmValue(bankIdWeights, bankId);
            int branchTotal = FindAlgorithmValue(branchWeights, branch);
            int accountTotal = FindAlgorithmValue(accountWeights, accountBase);
            int suffixTotal = FindAlgorithmValue(suffixWeights, suffix);

            int algoBase = bankIdTotal + branchTotal + accountTotal + suffixTotal;
            return algoBase % 11 == 0;
        }

        /// <summary>
        /// D weights the last seven account digits from 7 down to 1 and tests the sum modulo 11;
        /// branch, bank id and suffix contribute 0.
        /// </summary>
        private static bool ComputeD(int bankId, int branch, int accountBase, int suffix)
        {
            var bankIdWeights = new int[] { 0, 0 };
            var branchWeights = new int[] { 0, 0, 0, 0 };
            var accountWeights = new int[] { 0, 7, 6, 5, 4, 3, 2, 1 };
            var suffixWeights = new int[] { 0, 0, 0, 0 };

            int bankIdTotal = FindAlgorithmValue(bankIdWeights, bankId);
            int branchTotal = FindAlgorithmValue(branchWeights, branch);
            int accountTotal = FindAlgorithmValue(accountWeights, accountBase);
            int suffixTotal = FindAlgorithmValue(suffixWeights, suffix);

            int algoBase = bankIdTotal + branchTotal + accountTotal + suffixTotal;
            return algoBase % 11 == 0;
        }

        /// <summary>
        /// E weights only the last four account digits (5, 4, 3, 2) and the last suffix digit (1).
        /// Each product is cut to a single digit through FindAlgorithmValueForEorG before the
        /// modulo 11 test.
        /// </summary>
        private static bool ComputeE(int bankId, int branch, int accountBase, int suffix)
        {
            var bankIdWeights = new int[] { 0, 0 };
            var branchWeights = new int[] { 0, 0, 0, 0 };
            var accountWeights = new int[] { 0, 0, 0, 0, 5, 4, 3, 2 };
            var suffixWeights = new int[] { 0, 0, 0, 1 };

            int bankIdTotal = FindAlgorithmValueForEorG(bankIdWeights, bankId);
            int branchTotal = FindAlgorithmValueForEorG(branchWeights, branch);
            int accountTotal = FindAlgorithmValueForEorG(accountWeights, accountBase);
            int suffixTotal = FindAlgorithmValueForEorG(suffixWeights, suffix);

            int algoBase = bankIdTotal + branchTotal + accountTotal + suffixTotal;
            return algoBase % 11 == 0;
        }

        /// <summary>
        /// F uses plain products over the last seven account digits with a repeating 1, 7, 3
        /// pattern and, unlike A to E, tests the sum modulo 10.
        /// </summary>
        private static bool ComputeF(int bankId, int branch, int accountBase, int suffix)
        {
            var bankIdWeights = new int[] { 0, 0 };
            var branchWeights = new int[] { 0, 0, 0, 0 };
            var accountWeights = new int[] { 0, 1, 7, 3, 1, 7, 3, 1 };
            var suffixWeights = new int[] { 0, 0, 0, 0 };

            int bankIdTotal = FindAlgorithmValue(bankIdWeights, bankId);
            int branchTotal = FindAlgorithmValue(branchWeights, branch);
            int accountTotal = FindAlgorithmValue(accountWeights, accountBase);
            int suffixTotal = FindAlgorithmValue(suffixWeights, suffix);

            int algoBase = bankIdTotal + branchTotal + accountTotal + suffixTotal;
            return algoBase % 10 == 0;
        }

        /// <summary>
        /// G adds the last three suffix digits to the last seven account digits, cuts each product
        /// to one digit and tests modulo 10. The suffix weights 3, 7, 1 reach past a two-digit
        /// suffix, where the extra position reads as 0.
        /// </summary>
        private static bool ComputeG(int bankId, int branch, int accountBase, int suffix)
        {
            var bankIdWeights = new int[] { 0, 0 };
            var branchWeights = new int[] { 0, 0, 0, 0 };
            var accountWeights = new int[] { 0, 1, 3, 7, 1, 3, 7, 1 };
            var suffixWeights = new int[] { 0, 3, 7, 1 };

            var bankIdTotal = FindAlgorithmValueForEorG(bankIdWeights, bankId);
            var branchTotal = FindAlgorithmValueForEorG(branchWeights, branch);
            var accountTotal = FindAlgorithmValueForEorG(accountWeights, accountBase);
            var suffixTotal = FindAlgorithmValueForEorG(suffixWeights, suffix);

            int algoBase = bankIdTotal + branchTotal + accountTotal + suffixTotal;
            return algoBase % 10 == 0;
        }

        /// <summary>
        /// X applies no checksum, so a number from a bank mapped to X passes this step once the
        /// earlier checks succeed.
        /// </summary>
        private static bool ComputeX(int bankId, int branch, int accountBase, int suffix)
        {
            return true;
        }

        /// <summary>
        /// Public entry that turns the bank id, and for A/B banks the account base, into a checksum
        /// letter and returns that algorithm's pass or fail.
        /// </summary>
        public static bool ComputeAlgorithm(int bankId, int branch, int accountBase, int suffix)
        {
            var algorithm = GetAlgorithm(bankId, accountBase);
            switch (algorithm)
            {
                case BankAccountAlgorithm.A:
                    return ComputeA(bankId, branch, accountBase, suffix);
                case BankAccountAlgorithm.B:
                    return ComputeB(bankId, branch, accountBase, suffix);
                case BankAccountAlgorithm.C:
                    return ComputeC(bankId, branch, accountBase, suffix);
                case BankAccountAlgorithm.D:
                    return ComputeD(bankId, branch, accountBase, suffix);
                case BankAccountAlgorithm.E:
                    return ComputeE(bankId, branch, accountBase, suffix);
                case BankAccountAlgorithm.F:
                    return ComputeF(bankId, branch, accountBase, suffix);
                case BankAccountAlgorithm.G:
                    return ComputeG(bankId, branch, accountBase, suffix);
                case BankAccountAlgorithm.X:
                    return ComputeX(bankId, branch, accountBase, suffix);
                default:
                    throw new NotImplementedException("Unknown bank algorithm: " + algorithm);// It should not happend, if it does we want to crash to inspect.
            }
        }

        /// <summary>
        /// An id in neither AlgoAorBList nor the switch stays Unknown, which ComputeAlgorithm's
        /// default case turns into NotImplementedException. Example: bank 1 with account '0990000'
        /// parses to 990000 and gets B, while '0089999' gets A.
        /// </summary>
        private static BankAccountAlgorithm GetAlgorithm(int bankId, int accountBase)
        {
            var retVal = BankAccountAlgorithm.Unknown;
            if (AlgoAorBList.Contains(bankId))
            {
                retVal = accountBase >= 990000 ? BankAccountAlgorithm.B : BankAccountAlgorithm.A;
            }
            else
            {
                switch (bankId)
                {
                    case 8:
                        retVal = BankAccountAlgorithm.D;
                        break;
                    case 9:
                        retVal = BankAccountAlgorithm.E;
                        break;
                    case 25:
                    case 33:
                        retVal = BankAccountAlgorithm.F;
                        break;
                    case 26:
                    case 28:
                    case 29:
                        retVal = BankAccountAlgorithm.G;
                        break;
                    case 31:
                        retVal = BankAccountAlgorithm.X;
                        break;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Both ends of the range are inclusive.
        /// </summary>
        private static bool ValidateRange(int min, int max, int branch)
        {
            return branch >= min && branch <= max;
        }

        /// <summary>
        /// Validate the branch number range for each bank
        /// Based on NZ Payments
        /// http://www.nzpayments.co.nz/assets/documents/Payments-NZ%20Bank%20Account%20to%20Bank%20Routing%20Directory/Payments_NZ_Bank_Account_to_Bank_Routing_Directory_v6.pdf
        /// </summary>
        private static bool ValidateBranchNumber(int bankId, int branch)
        {
            // Each bank accepts one or more inclusive branch ranges, and an id with no case leaves
            // the result false. Bank 9 is the only one that requires branch 0 exactly.
            bool retVal = false;

            switch (bankId)
            {
                case 1:     // ASB
                    retVal = ValidateRange(1, 999, branch) || ValidateRange(1100, 1199, branch) || ValidateRange(1800, 1899, branch);
                    break;
                case 2:     // ANZ
                    retVal = ValidateRange(1, 999, branch) || ValidateRange(1200, 1299, branch);
                    break;
                case 3:     // BNZ
                    retVal = ValidateRange(1, 999, branch) || ValidateRange(1300, 1399, branch) || ValidateRange(1500, 1599, branch)
                             || ValidateRange(1700, 1799, branch) || ValidateRange(1900, 1999, branch);
                    break;
                case 4:     // Kiwibank.
                    retVal = ValidateRange(2014, 2024, branch);
                    break;
                case 6:     // Westpac
                    retVal = ValidateRange(1, 999, branch) || ValidateRange(1400, 1499, branch);
                    break;
                case 8:         // Heartland Bank
                    retVal = ValidateRange(6500, 6599, branch);
                    break;
                case 9:         // Rabobank
                    retVal = (branch == 0);
                    break;
                case 11:         // Yes Bank
                    retVal = ValidateRange(5000, 6499, branch) || ValidateRange(6600, 8999, branch);
                    break;
                case 12:        // The Co-Op Bank
                    retVal = ValidateRange(3000, 3299, branch) || ValidateRange(3400, 3499, branch) || ValidateRange(3600, 3699, branch);
                    break;
                case 13:        // HSBC
                    retVal = ValidateRange(4900, 4999, branch);
                    break;
                case 14:        // Industrial and Commercial Bank of China
                    retVal = ValidateRange(4700, 4799, branch);
                    break;
                case 15:        // Bank of China
                    retVal = ValidateRange(3900, 3999, branch);
                    break;
                case 16:        // China Construction Bank
                    retVal = ValidateRange(4400, 4499, branch);
                    break;
                case 17:        // Trust Bank
                    retVal = ValidateRange(3300, 3399, branch);
                    break;
                case 18:        // Southland Building Society
                    retVal = ValidateRange(3500, 3599, branch);
                    break;
                case 19:        // SBS Bank
                    retVal = ValidateRange(4600, 4649, branch);
                    break;
                case 20:        // Westland Building Society 
                    retVal = ValidateRange(4100, 4199, branch);
                    break;
                case 21:        // United Finance
                    retVal = ValidateRange(4800, 4899, branch);
                    break;
                case 22:        // ICBC Commercial Bank of China
                    retVal = ValidateRange(4000, 4049, branch);
                    break;
                case 23:        // Nomura
                    retVal = ValidateRange(3700, 3799, branch);
                    break;
                case 24:        // Mizuho Corporate Bank
                    retVal = ValidateRange(4300, 4349, branch);
                    break;
                case 25:        // Bank Of Baroda
                    retVal = ValidateRange(2500, 2599, branch);
                    break;
                case 26:        // Indian Bank
                    retVal = ValidateRange(2600, 2699, branch);
                    break;
                case 27:        // ICICI  -Not Used-
                    retVal = ValidateRange(3800, 3849, branch);
                    break;
                case 28:        // Hong Kong and Shanghai  -Not Used-
                    retVal = ValidateRange(2100, 2149, branch);
                    break;
                case 29:        // Friends Provident -Not Used-
                    retVal = ValidateRange(2150, 2299, branch);
                    break;
                case 30:        // Tyndall Bank Kiwitrade Ltd -Not Used-
                    retVal = ValidateRange(2900, 2949, branch);
                    break;
                case 31:        // Toronto Dominion Bank -Not Used-
                    retVal = ValidateRange(2800, 2849, branch);
                    break;
                case 33:        // ANZ Wholesale Banking
                    retVal = ValidateRange(6700, 6799, branch);
                    break;
                case 35:        // Credit Union Auckland
                    retVal = ValidateRange(2400, 2499, branch);
                    break;
                case 38:        // TSB
                    retVal = ValidateRange(9000, 9499, branch);
                    break;
            }
            return retVal;
        }

        /// <summary>
        /// Validate the suffix code and number
        /// </summary>
        private static bool ValidateSuffix(int bankId, string suffix)
        {
            bool valid = true;
            // Only bank 38 restricts the suffix: it must have two digits, or three digits starting
            // with '0'. Other banks accept any suffix that already parsed as an int. Example: '01'
            // and '001' pass, '101' fails.
            if (bankId == 38)
            {
                valid = (suffix.Length == 2 || (suffix.Length == 3 && suffix.ToArray().First() == '0'));
            }
            return valid;
        }
    } // class
} // namespace
