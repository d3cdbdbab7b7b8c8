/*
 * Holds the banking details and bank file options of an account, linked back to it by AccountId
 * and the Account navigation.
 */
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// The banking details of a bank or credit card account.
    /// </summary>
    public class AccountBankDetail : EntityBase, IAccountBankDetail
    {
        public int AccountId { get; set; }

        public Account Account { get; set; }

        public bool CreateBankFile { get; set; }

        public bool IncludeSelfBalancingTransaction { get; set; }

        public BankingDetails BankingDetails { get; set; }

        /// <summary>
        /// The explicit interface setter casts, so only a BankingDetails instance or null can be
        /// assigned through IAccountBankDetail.
        /// </summary>
        IBankingDetails IAccountBankDetail.BankDetails
        {
            get { return BankingDetails; }
            set { BankingDetails = (BankingDetails)value; }
        }
    }
}
