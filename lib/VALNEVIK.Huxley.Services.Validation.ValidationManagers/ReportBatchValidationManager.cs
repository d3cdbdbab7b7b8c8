/*
 * The attribute registers this manager for IReportBatch. It holds no state and loads one rule set
 * into ValidationManager.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of ReportBatchRuleCollection on IReportBatch.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IReportBatch))]
    public class ReportBatchValidationManager : ValidationManager<IReportBatch>
    {
        /// <summary>
        /// The company file is forwarded to the base constructor, which runs before rules are
        /// added.
        /// </summary>
        public ReportBatchValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A new ReportBatchRuleCollection is created per construction. Only its Rules reach
            // the base, and no reference to the collection remains.
            AddBusinessRules(new ReportBatchRuleCollection().Rules);
        }
    }
}
