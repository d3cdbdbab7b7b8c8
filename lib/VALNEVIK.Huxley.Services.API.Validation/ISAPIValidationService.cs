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
