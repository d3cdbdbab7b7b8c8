using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    /// <summary>
    /// A rule collection for validating NonFinancial Lines
    /// </summary>
    public class NonFinancialInventoryEventLineRuleCollection : RuleCollection<INonFinancialInventoryEventLine>
    {
        /// <summary>
        /// Rule Property - Job
        /// </summary>
        private const string PROPERTY_LINE_JOBID = "JobId";

        /// <summary>
        /// Rule Property - UnitCount
        /// </summary>
        private const string PROPERTY_LINE_UNITCOUNT = "UnitCount";

        /// <summary>
        /// Initializes a new instance of the <see cref="NonFinancialInventoryEventLineRuleCollection" /> class.
        /// </summary>
        public NonFinancialInventoryEventLineRuleCollection()
        {
            #region Job
            //Line job is not null and is not a head job
            this.Add(
                new BusinessRule(
                    NonFinancialInventoryEventLineValidation.ValidationLineJobNotHeader,
                    Severity.Error,
                    PROPERTY_LINE_JOBID,
                    "Line Job must be header rule"));

            //Lines job if null or empty
            this.Add(
                new BusinessRule(
                    NonFinancialInventoryEventLineValidation.ValidationLineJobRequired,
                    Severity.Warning,
                    PROPERTY_LINE_JOBID,
                    "Line Job required warning"));

            //Line's job must exist
            this.Add(
                new BusinessRule(
                    NonFinancialInventoryEventLineValidation.ValidationLineJobIdExists,
                    Severity.Error,
                    PROPERTY_LINE_JOBID,
                    "Line Job does not exist."));
            #endregion
        }
    }
}
