namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using VALNEVIK.Huxley.API.Entities.PayrollAU;
    using VALNEVIK.Huxley.Services.Validation.Core;

    /// <summary>
    /// Represents a collection of business rules to be applied to an instance of <see cref="T:VALNEVIK.Huxley.API.Entities.PayrollAU.IStandardEmployeePaymentSummaryField">IStandardEmployeePaymentSummaryField</see>.
    /// </summary>
    public class StandardEmployeePaymentSummaryFieldRuleCollection : RuleCollection<IStandardEmployeePaymentSummaryField>
    {
        #region Fields
        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="StandardEmployeePaymentSummaryFieldRuleCollection"/> class.
        /// </summary>
        public StandardEmployeePaymentSummaryFieldRuleCollection()
        {
        }

        #endregion Constructors
    }
}
