using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    /// <summary>
    /// Class to hold business rules for the SuperannuationEmployeePaymentSummaryField entity.
    /// </summary>
    public class SuperannuationEmployeePaymentSummaryFieldRuleCollection : RuleCollection<ISuperannuationEmployeePaymentSummaryField>
    {
        //Constructor
        public SuperannuationEmployeePaymentSummaryFieldRuleCollection()
        {
        }
    }
}
