using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core.Validation;

namespace VALNEVIK.Huxley.API
{
    /// <summary>
    /// Thrown when an item breaks rules of Error severity; carries the results.
    /// </summary>
    public class HuxleyValidationException : HuxleyApplicationException
    {
        public HuxleyValidationException(IEnumerable<IValidationResult> results)
            : base(ExceptionCodes.ValidationFailed, string.Join("; ", results.Select(r => r.Code + (r.Message == null ? "" : ": " + r.Message))))
        {
            Results = results.ToList();
        }

        public HuxleyValidationException(IValidationResult result)
            : this(new[] { result })
        {
        }

        public HuxleyValidationException(IEnumerable<IValidationResult> results, string message)
            : base(ExceptionCodes.ValidationFailed, message)
        {
            Results = results.ToList();
        }

        public HuxleyValidationException(IValidationResult result, string message)
            : this(new[] { result }, message)
        {
        }

        public IEnumerable<IValidationResult> Results { get; }

        /// <summary>
        /// The same results, by the name some callers use.
        /// </summary>
        public IEnumerable<IValidationResult> ValidationResults => Results;
    }
}
