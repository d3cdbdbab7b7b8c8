using VALNEVIK.Huxley.API.Core.Validation;

namespace VALNEVIK.Huxley.ValidationFramework
{
    /// <summary>
    /// The outcome of one rule on one object.
    /// </summary>
    public class ValidationResult : IValidationResult
    {
        /// <summary>
        /// A result of Error severity until told otherwise.
        /// </summary>
        public ValidationResult()
        {
            Severity = Severity.Error;
        }

        public ValidationResult(ValidationCodes code, Severity severity = Severity.Error)
        {
            Code = code;
            Severity = severity;
        }

        public ValidationCodes Code { get; set; }

        public Severity Severity { get; set; }

        public object BusinessObject { get; set; }

        public string PropertyName { get; set; }

        public string Message { get; set; }

        public object[] Parameters { get; set; }
    }
}
