/*
 * Builds a ValidationManager typed to ICustomerSellingDetails whose constructor gives the company
 * file to the base class and then adds the Rules of a newly made rule collection.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of CustomerSellingDetailsRuleCollection on ICustomerSellingDetails.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ICustomerSellingDetails))]
    public class CustomerSellingDetailsValidationManager : ValidationManager<ICustomerSellingDetails>
    {
        /// <summary>
        /// The base constructor takes the company file and runs before this body by language rule.
        /// </summary>
        public CustomerSellingDetailsValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each manager creates its own collection and adds its Rules in a single call.
            AddBusinessRules(new CustomerSellingDetailsRuleCollection().Rules);
        }
    }
}
