using System;
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class Account : EntityBase, ISAPIAccount, IAccountTreeNodeSummary
    {
        public string Identifier { get; set; }

        public AccountType AccountType { get; set; }

        public SubAccountType SubType { get; set; }

        public DateTime? LastReconcileDate { get; set; }

        /// <summary>
        /// Whether the account grows with credits (liabilities, equity, income) rather than debits.
        /// </summary>
        [NotMapped]
        public bool IsCredit
        {
            get
            {
                switch (AccountType)
                {
                    case AccountType.Liability:
                    case AccountType.CreditCard:
                    case AccountType.Equity:
                    case AccountType.Income:
                    case AccountType.Revenue:
                    case AccountType.OtherIncome:
                    case AccountType.OtherRevenue:
                        return true;
                    default:
                        return false;
                }
            }
        }
        public ISAPIAccount Clone()
        {
            return CloneAs<ISAPIAccount>();
        }
    }
}
