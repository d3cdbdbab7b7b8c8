using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.API.Core.Validation
{
    /// <summary>
    /// The outcome of one rule on one object.
    /// </summary>
    public interface IValidationResult
    {
        VALNEVIK.Huxley.ValidationFramework.ValidationCodes Code { get; }

        Severity Severity { get; }

        object BusinessObject { get; set; }

        string PropertyName { get; }

        string Message { get; }
    }
}
