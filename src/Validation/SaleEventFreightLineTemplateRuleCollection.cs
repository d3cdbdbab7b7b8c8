/*
 * Holds the single validation rule for sale event freight line templates. It is an error-severity
 * financial rule on AccountId, checked by
 * FinanceLineValidation.ValidationSaleInvoiceFreightLineTemplateLinkAccount and reported with the
 * freight link account message and its validation code.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;

using VALNEVIK.Huxley.ValidationFramework;

using VALNEVIK.Huxley.Services.API.ValidationService;

using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;

namespace VALNEVIK.Huxley.Services.Validation
{
    public class SaleEventFreightLineTemplateRuleCollection: RuleCollection<ISaleEventFreightLineTemplate>
    {
        /// <summary>
        /// The property name that a failure of this rule is attached to, so it must match the
        /// entity's property name exactly.
        /// </summary>
        private const string PROPERTY_LINE_ACCOUNTID = "AccountId";

        public SaleEventFreightLineTemplateRuleCollection()
        {
            this.Add(new BusinessRule(FinanceLineValidation.ValidationSaleInvoiceFreightLineTemplateLinkAccount,
                                        Severity.Error,
                                        PROPERTY_LINE_ACCOUNTID,
                                        "Freight must use the Income Account for freight link account.",
                                        RuleType.Financial,
                                        (ValidationCodes.InvalidSaleInvoiceTemplateFreightAccountOtherIncomeStatus)));
        }
    }
}
