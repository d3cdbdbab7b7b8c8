using System.Collections.Generic;

namespace VALNEVIK.Huxley.ValidationFramework
{
    /// <summary>
    /// The business rules of one type of object, in the order they are added.
    /// </summary>
    public class BusinessRuleCollection<T> : List<BusinessRule>
    {
        public IEnumerable<IBusinessRule> Rules
        {
            get { return this; }
        }
    }
}
