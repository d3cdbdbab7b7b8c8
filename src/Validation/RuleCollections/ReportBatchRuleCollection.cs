using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    /// <summary>
    /// This class represents a rule collection for the <see cref="IReportBatch"/> business entity.
    /// </summary>
    public class ReportBatchRuleCollection : RuleCollection<IReportBatch>
    {
        /// <summary>
        /// Rules look up the property by this exact string, so it must stay equal to the batch name
        /// member of IReportBatch.
        /// </summary>
        private const string PROPERTY_REPORTBATCH_NAME = "BatchName";

        /// <summary>
        /// This constructor creates the rule collection for the <see cref="IReportBatch"/> business entity.
        /// </summary>
        public ReportBatchRuleCollection()
        {
            Add(
                new BusinessRule(CommonBusinessRules.StringRequired,
                    Severity.Error, PROPERTY_REPORTBATCH_NAME, "Report Batch Name may not be blank.", RuleType.None));
            // The message gives no figure. The limit comes from StringMaxLength, not from this
            // text.
            Add(
                new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_REPORTBATCH_NAME, "Maximum number of characters for Report Batch Name", RuleType.None));
            // A duplicate batch name is an Error, so it blocks saving rather than only warning.
            Add(
                new BusinessRule(ReportBatchValidation.ValidationReportBatchNameExists, Severity.Error, PROPERTY_REPORTBATCH_NAME,
                                 "Report Batch Name already exists.", RuleType.None));
        }
    }
}
