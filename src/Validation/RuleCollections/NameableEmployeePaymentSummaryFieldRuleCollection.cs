namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using VALNEVIK.Huxley.API.Entities.PayrollAU;
    using VALNEVIK.Huxley.Services.Validation.Core;

    /// <summary>
    /// Represents a collection of business rules to be applied to an instance of <see cref="T:VALNEVIK.Huxley.API.Entities.PayrollAU.INameableEmployeePaymentSummaryField">INameableEmployeePaymentSummaryField</see>.
    /// </summary>
    public class NameableEmployeePaymentSummaryFieldRuleCollection : RuleCollection<INameableEmployeePaymentSummaryField>
    {
        #region Fields
        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="NameableEmployeePaymentSummaryFieldRuleCollection"/> class.
        /// </summary>
        public NameableEmployeePaymentSummaryFieldRuleCollection()
        {
        }

        #endregion Constructors
    }
}
