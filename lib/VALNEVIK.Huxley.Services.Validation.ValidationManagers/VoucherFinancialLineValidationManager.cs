/*
 * Checks IVoucherFinancialLine objects for a company file by loading the rules of
 * VoucherFinancialLineRuleCollection into the base ValidationManager when it is constructed.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of VoucherFinancialLineRuleCollection on IVoucherFinancialLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IVoucherFinancialLine))]
    public class VoucherFinancialLineValidationManager : ValidationManager<IVoucherFinancialLine>
    {
        /// <summary>
        /// The company file goes to the base constructor first, so it is already set when the rules
        /// are added in the body.
        /// </summary>
        public VoucherFinancialLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            AddBusinessRules(new VoucherFinancialLineRuleCollection().Rules);
        }
    }
}
