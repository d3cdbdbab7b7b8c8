using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core.Validation;

namespace VALNEVIK.Huxley.API
{
    /// <summary>
    /// An import could not go on; the validation result says why.
    /// </summary>
    public class HuxleyImportException : HuxleyApplicationException
    {
        public HuxleyImportException(IValidationResult result, string message)
            : base(ExceptionCodes.NotSpecified, message)
        {
            Result = result;
        }

        public IValidationResult Result { get; }
    }
}
