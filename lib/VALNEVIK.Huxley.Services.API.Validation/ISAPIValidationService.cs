using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Services.Validation;

namespace VALNEVIK.Huxley.Services.API.Validation
{
    /// <summary>
    /// The service side of the validation service.
    /// </summary>
    public interface ISAPIValidationService : IValidationService
    {
    }
}
