/*
 * Returns the validation results of one severity as a new list. A null sequence gives an empty
 * list instead of throwing, so callers can count or loop over the result directly.
 */
using System.Collections.Generic;
using System.Linq;

using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;

using VALNEVIK.Huxley.Services.API.ValidationService;

using VALNEVIK.Huxley.Validation;

namespace VALNEVIK.Huxley.Services.Validation
{
    public static class ValidationResultExtensions
    {
        public static List<IValidationResult> FilteredBy(this IEnumerable<IValidationResult> results, Severity severity)
        {
            return results != null ? results.Where(a => a.Severity == severity).ToList() : new List<IValidationResult>();
        }
    }
}
