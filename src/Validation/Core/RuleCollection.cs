using VALNEVIK.Huxley.ValidationFramework;
using System.Collections;
using System.Collections.Generic;

namespace VALNEVIK.Huxley.Services.Validation.Core
{
    /// <summary>
    /// Collection that holds the validation rules for an object to be validated
    /// </summary>
    public abstract class RuleCollection<T> : List<BusinessRule>, IRuleCollection
    {
        #region IRuleCollection impl
        /// <summary>
        /// Exposes the list itself as the rule sequence, so rules added to the list are visible
        /// here without copying.
        /// </summary>
        public IEnumerable<IBusinessRule> Rules
        {
            get { return this; }
        }
        #endregion
    }
}
