/*
 * Exposes a set of business rules as an enumerable sequence.
 */
using VALNEVIK.Huxley.ValidationFramework;
using System.Collections.Generic;

namespace VALNEVIK.Huxley.Services.Validation.Core
{
    public interface IRuleCollection
    {
        IEnumerable<IBusinessRule> Rules { get; }
    }
}
