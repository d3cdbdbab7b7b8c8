/*
 * Registers the error-level rules for one employee payment allocation: one on the allocation
 * amount and four on its banking details. Each rule pairs a check from
 * EmployeePaymentEventAllocationValidation with a property name and a message. The names are
 * derived from lambdas once per type, so a renamed interface member carries through to them.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    /// <summary>
    /// Validation collection class for <see cref="IEmployeePaymentEventAllocation"/> entity.
    /// </summary>
    public class EmployeePaymentEventAllocationRuleCollection : RuleCollection<IEmployeePaymentEventAllocation>
    {
        /// <summary>
        /// Static readonly fields are set once when the type is first initialized and then shared
        /// by every instance of this collection.
        /// </summary>
        private static readonly string PROPERTY_ALLOCATION_AMOUNT = ObjectDescriber.GetName<IEmployeePaymentEventAllocation, decimal>(e => e.AllocationAmount);
        private static readonly string PROPERTY_BANKING_DETAILS = ObjectDescriber.GetName<IEmployeePaymentEventAllocation, VALNEVIK.Huxley.API.ValueObjects.IBankingDetails>(e => e.BankingDetails);
        
        /// <summary>
        /// Initializes a new instance of the <see cref="EmployeePaymentEventAllocationRuleCollection" /> class.
        /// </summary>
        public EmployeePaymentEventAllocationRuleCollection()
        {
            // Only this rule reports against AllocationAmount; the other four all report against
            // the banking details.
            Add(
                new BusinessRule(EmployeePaymentEventAllocationValidation.ValidateMaximumPercentageAmount,
                                 Severity.Error,
                                 PROPERTY_ALLOCATION_AMOUNT,
                                 "Allocation amount greater than 100%.",
                                 RuleType.None));

            // The existence check and the three blank-field checks below are all tied to the same
            // BankingDetails property name, so a caller can tell them apart only by their
            // messages.
            Add(
                new BusinessRule(EmployeePaymentEventAllocationValidation.ValidateBankingDetailsExist,
                                 Severity.Error,
                                 PROPERTY_BANKING_DETAILS,
                                 "Banking details do not exist.",
                                 RuleType.None));

            // The three required-field checks each cover one part of the banking details: bank
            // number, account number and account name, in that order of registration.
            Add(
                new BusinessRule(EmployeePaymentEventAllocationValidation.BankingInformationRequiredBankNumber,
                                 Severity.Error,
                                 PROPERTY_BANKING_DETAILS,
                                 "Bank Number should not be blank.",
                                 RuleType.None));

            Add(
                new BusinessRule(EmployeePaymentEventAllocationValidation.BankingInformationRequiredAbaAccountNumber,
                                 Severity.Error,
                                 PROPERTY_BANKING_DETAILS,
                                 "Account Number should not be blank.",
                                 RuleType.None));

            Add(
                new BusinessRule(EmployeePaymentEventAllocationValidation.BankingInformationRequiredAccountName,
                                 Severity.Error,
                                 PROPERTY_BANKING_DETAILS,
                                 "Account Name should not be blank.",
                                 RuleType.None));
        }
    }
}
