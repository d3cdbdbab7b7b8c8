/*
 * Sets up validation for ISuperannuationExpensePayrollCategory. ContributionBasis, an enum, gets
 * separate minimum and maximum integer checks that together form a range check. Both account ids
 * go through ForeignKeyRequired as errors. Two further rules at Severity.Warning flag an account
 * of an unexpected type without making it an error.
 */
using System;
using System.Linq.Expressions;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.API.Enums.Payroll;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class SuperannuationExpensePayrollCategoryRuleCollection : RuleCollection<ISuperannuationExpensePayrollCategory>
    {
        #region Properties

        /// <summary>
        /// The enum is checked by IntegerMinValue and IntegerMaxValue, so the range applies to its
        /// underlying integer value.
        /// </summary>
        private static readonly string PROPERTY_CONTRIBUTION_BASIS = ObjectDescriber.GetName<ISuperannuationExpensePayrollCategory, ExpensePayrollCategoryContributionBasis>(b => b.ContributionBasis);
        /// <summary>
        /// Both account ids are nullable int properties.
        /// </summary>
        private static readonly string PROPERTY_ACCOUNT_ID = ObjectDescriber.GetName<ISuperannuationExpensePayrollCategory, int?>(e => e.AccountId);
        private static readonly string PROPERTY_EXPENSE_ACCOUNT_ID = ObjectDescriber.GetName<ISuperannuationExpensePayrollCategory, int?>(e => e.ExpenseAccountId);
        #endregion

        #region .ctor

        public SuperannuationExpensePayrollCategoryRuleCollection()
        {
            //Contribution Basis Range check 
            this.Add(new BusinessRule(CommonBusinessRules.IntegerMinValue, Severity.Error, PROPERTY_CONTRIBUTION_BASIS, "Contribution Basis value is not in the range."));
            // Both halves of the range check share one message, so a value below or above the
            // range produces the same text.
            this.Add(new BusinessRule(CommonBusinessRules.IntegerMaxValue, Severity.Error, PROPERTY_CONTRIBUTION_BASIS, "Contribution Basis value is not in the range."));
            //Account ids are required foreign keys
            this.Add(new BusinessRule(CommonBusinessRules.ForeignKeyRequired, Severity.Error, PROPERTY_ACCOUNT_ID, "Payable Account Id does not exist."));
            // Each account id carries two rules: an Error from ForeignKeyRequired and a Warning
            // about its account type. AccountId is compared with liability accounts and
            // ExpenseAccountId with expense accounts.
            this.Add(new BusinessRule(CommonBusinessRules.ForeignKeyRequired, Severity.Error, PROPERTY_EXPENSE_ACCOUNT_ID, "Expense Account Id does not exist."));

            //Warn the user when the Account is not set up as a Liability
            this.Add(new BusinessRule(SuperannuationExpensePayrollCategoryValidation.IsLiabilityAccount, Severity.Warning, PROPERTY_ACCOUNT_ID, "The account for accrued employer expenses is usually a liability account."));
            //Warn the user when the Expense Account is not set up as a Expense
            this.Add(new BusinessRule(SuperannuationExpensePayrollCategoryValidation.IsExpenseAccount, Severity.Warning, PROPERTY_EXPENSE_ACCOUNT_ID, "The account for employer expenses paid is usually an expense account."));
        }

        #endregion
    }
}
