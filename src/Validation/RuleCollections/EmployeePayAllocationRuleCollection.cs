/*
 * Fills the pay allocation rule collection with four error-severity syntax rules, each built from
 * a validation delegate, the property name it reports against and a message. The rules are added
 * in the constructor, so each new instance holds the same list in the same order. The reported
 * property is the literal BankingDetails, which will not follow a rename of the property the way a
 * lambda-derived name would.
 */
namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using VALNEVIK.Huxley.API.Core;
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Entities;
    using VALNEVIK.Huxley.Services.Validation.Core;
    using VALNEVIK.Huxley.Services.Validation.EntityValidation;
    using VALNEVIK.Huxley.Utilities.Reflection;
    using VALNEVIK.Huxley.ValidationFramework;
    using VALNEVIK.Huxley.ValidationFramework.MultipleRuleValidations;

    using System.Linq.Expressions;

    /// <summary>
    /// Rule collection for the employee check payment
    /// </summary>
    public class EmployeePayAllocationRuleCollection : RuleCollection<IEmployeePayAllocation>
    {
        /// <summary>
        /// The banking details property
        /// </summary>
        private const string PROPERTY_BANKING_DETAILS = "BankingDetails";

        /// <summary>
        /// Initializes a new instance of the <see cref="EmployeePayAllocationRuleCollection" /> class.
        /// </summary>
        public EmployeePayAllocationRuleCollection()
        {
            // Banking Details must exist
            this.Add(new BusinessRule(EmployeePayAllocationValidation.ValidateBankingDetailsExist, Severity.Error, PROPERTY_BANKING_DETAILS, "Banking Details do not exist.", RuleType.Syntax));
            // Bank number, account number and account name each get their own rule and message,
            // but all report under BankingDetails rather than their own field names, so results
            // grouped by property land together with the existence error.
            this.Add(new BusinessRule(EmployeePayAllocationValidation.BankingInformationRequiredBankNumber, Severity.Error, PROPERTY_BANKING_DETAILS, "Bank Number should not be blank.", RuleType.Syntax));
            this.Add(new BusinessRule(EmployeePayAllocationValidation.BankingInformationRequiredAbaAccountNumber, Severity.Error, PROPERTY_BANKING_DETAILS, "Account Number should not be blank.", RuleType.Syntax));
            this.Add(new BusinessRule(EmployeePayAllocationValidation.BankingInformationRequiredAccountName, Severity.Error, PROPERTY_BANKING_DETAILS, "Account Name should not be blank.", RuleType.Syntax));
        }
    }
}
