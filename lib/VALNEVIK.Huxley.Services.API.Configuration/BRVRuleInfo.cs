using System.Collections.Generic;

namespace VALNEVIK.Huxley.Services.API.Configuration
{
    /// <summary>
    /// A business rule of a type and the values it is set with.
    /// </summary>
    public class BRVRuleInfo
    {
        public string RuleName { get; set; }

        public string TypeName { get; set; }

        public List<BRVRuleParameter> Parameters { get; } = new List<BRVRuleParameter>();
    }
}
