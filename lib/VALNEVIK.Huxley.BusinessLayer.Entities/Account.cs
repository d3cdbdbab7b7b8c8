using System;
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class Account : EntityBase, ISAPIAccount
    {
        public string Identifier { get; set; }

        public string AccountName { get; set; }

        public int AccountNumber { get; set; }

        public short AcctType { get; set; }

        public short SubAcctType { get; set; }

        public int ChartLevel { get; set; }

        public bool IsHeader { get; set; }

        public int? ParentPtr { get; set; }

        public int? TaxCodeRecordId { get; set; }

        [NotMapped]
        public int? TaxCodeId
        {
            get { return TaxCodeRecordId; }
            set { TaxCodeRecordId = value; }
        }

        public short ClassificationForStatementOfCashFlow { get; set; }

        public bool IsVisible { get; set; } = true;

        public bool IsSystem { get; set; }

        public bool IsImmutable { get; set; }

        public bool PostingDisabled { get; set; }

        public bool ReportSubtotal { get; set; }

        public string AccountDescription { get; set; }

        public int? ForeignCurrencyId { get; set; }

        public AccountBankDetail AccountBankDetail { get; set; }

        IAccountBankDetail IAccount.BankingDetails
        {
            get { return AccountBankDetail; }
            set { AccountBankDetail = (AccountBankDetail)value; }
        }

        [NotMapped]
        public AccountType AccountType
        {
            get { return (AccountType)AcctType; }
            set { AcctType = (short)value; }
        }

        [NotMapped]
        public SubAccountType SubType
        {
            get { return (SubAccountType)SubAcctType; }
            set { SubAcctType = (short)value; }
        }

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

        /// <summary>
        /// Whether the account belongs to the profit and loss (income, cost of sales and expense accounts) rather
        /// than the balance sheet.
        /// </summary>
        [NotMapped]
        public bool IsProfitAndLossAccount
        {
            get
            {
                switch (AccountType)
                {
                    case AccountType.Income:
                    case AccountType.Revenue:
                    case AccountType.OtherIncome:
                    case AccountType.OtherRevenue:
                    case AccountType.Cost:
                    case AccountType.CostOfGoodsSold:
                    case AccountType.CostOfSale:
                    case AccountType.CostOfSales:
                    case AccountType.DirectCost:
                    case AccountType.Expense:
                    case AccountType.OtherExpense:
                        return true;
                    default:
                        return false;
                }
            }
        }

        [NotMapped]
        public int? ParentAccountId
        {
            get { return ParentPtr; }
            set { ParentPtr = value; }
        }

        [Column("OpeningBalance")]
        public decimal OpeningBalanceValue { get; set; }

        [NotMapped]
        public VALNEVIK.Huxley.API.Core.IMutableAmount OpeningBalance => new VALNEVIK.Huxley.API.Core.MutableAmount(() => OpeningBalanceValue, v => OpeningBalanceValue = v);

        /// <summary>Adds the amount to the opening balance: up on the account's own side, down on the other.</summary>
        public void AddToOpenBalance(decimal amount, bool isCreditAmount)
        {
            OpeningBalanceValue += IsCredit == isCreditAmount ? amount : -amount;
        }

        public ISAPIAccount Clone()
        {
            return CloneAs<ISAPIAccount>();
        }
    }
}
