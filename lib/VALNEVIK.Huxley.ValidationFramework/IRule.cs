using System.Collections.Generic;

namespace VALNEVIK.Huxley.ValidationFramework
{
    /// <summary>A rule as its handler sees it: the parameters that set its bounds.</summary>
    public interface IRule
    {
        IEnumerable<RuleParameter> Parameters { get; }
    }
}
