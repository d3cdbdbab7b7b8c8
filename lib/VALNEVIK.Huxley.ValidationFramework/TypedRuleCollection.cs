using System.Collections.Generic;

namespace VALNEVIK.Huxley.ValidationFramework
{
    /// <summary>
    /// The business rules a service has for one type.
    /// </summary>
    public class TypedRuleCollection
    {
        public string ServiceName { get; set; }

        public string TypeName { get; set; }

        public List<BusinessRule> Rules { get; } = new List<BusinessRule>();
    }
}
